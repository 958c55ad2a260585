using System.Text;

namespace SharePointConnector
{
	/// <summary>
	/// Splits delimited text into fields and lines: a field in quotes may hold the delimiter, line
	/// breaks and doubled quotes; CR, LF and CRLF end a line. Each field and line end goes to the
	/// source's field sink.
	/// </summary>
	internal class DelimitedWriter : IRowWriter
	{
		private readonly IFieldSink sink;
		private readonly char delimiter;
		private readonly char quote;
		private readonly bool trim;
		private readonly StringBuilder field = new StringBuilder();
		private bool inQuotes;
		private bool quoted;
		private bool afterQuote;
		private bool afterCr;
		private bool lineStarted;
		private object ctb;
		private object ctc;
		private object c;
		private object o;

		public DelimitedWriter(SharePointConnector.IRowSource arg0, object arg1, bool arg2, object arg3)
		{
			sink = (IFieldSink) arg0;
			string delimiterText = arg1 as string;
			delimiter = string.IsNullOrEmpty(delimiterText) ? ',' : (delimiterText == "\\t" ? '\t' : delimiterText[0]);
			string quoteText = arg3 as string;
			quote = string.IsNullOrEmpty(quoteText) ? '"' : quoteText[0];
			trim = arg2;
		}

		public void M(object arg0)
		{
			c = arg0;
		}

		public void P(object arg0)
		{
			o = arg0;
		}

		public void U(object arg0)
		{
			ctb = arg0;
		}

		public void V(object arg0)
		{
			ctc = arg0;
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
				if (inQuotes)
				{
					if (ch == quote)
					{
						inQuotes = false;
						afterQuote = true;
					}
					else
					{
						field.Append(ch);
					}
					continue;
				}
				if (ch == quote && (afterQuote || (field.Length == 0 && !quoted)))
				{
					// A doubled quote inside a quoted field stands for one quote.
					if (afterQuote)
					{
						field.Append(quote);
					}
					inQuotes = true;
					quoted = true;
					afterQuote = false;
					lineStarted = true;
					continue;
				}
				afterQuote = false;
				if (ch == delimiter)
				{
					EndField();
				}
				else if (ch == '\r' || ch == '\n')
				{
					afterCr = ch == '\r';
					EndLine();
				}
				else
				{
					field.Append(ch);
					lineStarted = true;
				}
			}
		}

		/// <summary>The end of the text: a last line without a line break is handed on.</summary>
		public void N()
		{
			if (lineStarted || field.Length > 0)
			{
				EndLine();
			}
		}

		private void EndField()
		{
			string text = field.ToString();
			sink.OnField(trim && !quoted ? text.Trim() : text);
			field.Length = 0;
			quoted = false;
			lineStarted = true;
		}

		private void EndLine()
		{
			if (lineStarted || field.Length > 0)
			{
				EndField();
			}
			sink.OnRowEnd();
			lineStarted = false;
		}
	}
}
