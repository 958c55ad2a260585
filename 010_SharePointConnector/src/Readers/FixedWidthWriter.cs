using System.Text;

namespace SharePointConnector
{
	/// <summary>
	/// Splits fixed-width text into lines (CR, LF or CRLF) and each line into fields of the given
	/// widths, trimmed; a short line gives the fields it reaches. Each field and line end goes to
	/// the operation's field sink.
	/// </summary>
	internal class FixedWidthWriter : IRowWriter
	{
		private readonly IFieldSink sink;
		private readonly int[] widths;
		private readonly StringBuilder line = new StringBuilder();
		private bool afterCr;

		public FixedWidthWriter(SharePointConnector.TextQueryOperation arg0, int[] arg1)
		{
			sink = arg0;
			widths = arg1;
		}

		public void K(char[] arg0, int arg1, int arg2)
		{
			for (int i = arg1; i < arg1 + arg2; i++)
			{
				char ch = arg0[i];
				if (afterCr)
				{
					afterCr = false;
					if (ch == '\n')
					{
						continue;
					}
				}
				if (ch == '\r' || ch == '\n')
				{
					afterCr = ch == '\r';
					EndLine();
				}
				else
				{
					line.Append(ch);
				}
			}
		}

		/// <summary>The end of the text: a last line without a line break is handed on.</summary>
		public void N()
		{
			if (line.Length > 0)
			{
				EndLine();
			}
		}

		private void EndLine()
		{
			if (line.Length > 0)
			{
				string text = line.ToString();
				int start = 0;
				foreach (int width in widths)
				{
					if (start >= text.Length)
					{
						break;
					}
					int length = width <= 0 || start + width > text.Length ? text.Length - start : width;
					sink.OnField(text.Substring(start, length).Trim());
					start += length;
				}
			}
			sink.OnRowEnd();
			line.Length = 0;
		}
	}
}
