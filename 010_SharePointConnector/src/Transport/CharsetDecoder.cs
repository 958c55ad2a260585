using System;
using System.Text;

namespace SharePointConnector
{
	/// <summary>
	/// Decodes bytes in a charset and hands the characters to its sink (a text query operation or
	/// an HTTP request handler); a character split across blocks is kept until the next block.
	/// </summary>
	internal class CharsetDecoder
	{
		private readonly Decoder decoder;
		private readonly Action<char[], int, int> output;

		public CharsetDecoder(string arg0, object arg1)
		{
			decoder = Encoding.GetEncoding(StringUtil.IsNullOrEmpty(arg0) ? "utf-8" : arg0).GetDecoder();
			if (arg1 is TextQueryOperation)
			{
				output = ((TextQueryOperation) arg1).WriteChars;
			}
			else
			{
				output = ((HttpRequestHandler) arg1).WriteText;
			}
		}

		/// <summary>Flushes what the decoder still holds.</summary>
		public void J()
		{
			char[] chars = new char[8];
			int count = decoder.GetChars(new byte[0], 0, 0, chars, 0, true);
			if (count > 0)
			{
				output(chars, 0, count);
			}
		}

		public void V(byte[] arg0, int arg1, int arg2)
		{
			char[] chars = new char[decoder.GetCharCount(arg0, arg1, arg2)];
			int count = decoder.GetChars(arg0, arg1, arg2, chars, 0);
			if (count > 0)
			{
				output(chars, 0, count);
			}
		}
	}
}
