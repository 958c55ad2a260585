/*
 * Maps the request-operation lifecycle onto a RecordWriter2 that Open creates each time, and
 * counts rows as an IJsonOperation. Flush calls cmr.O(T), passes R and G to the writer, and then
 * gives it cmr through the single-entry call when cmr holds exactly one entry.
 */
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal class RecordProcessor : RequestOperationBase, IJsonOperation
	{
		public RecordWriter2 Writer;

		public RecordProcessor()
		{
		}

		public RecordProcessor(RSSBus.RSBContext context):base(context)
		{
		}

		public override void WriteText(string text)
		{
			Writer.n(text);
		}

		public override void Open(RSSBus.RSBContext context)
		{
			Writer = new RecordWriter2(context);
			this.r(context);
		}

		public override void Bind(object sink)
		{
			bool accepted = sink != null && sink is IJsonOperation;
			if (accepted)
			{
				Writer.k((IJsonOperation)sink);
			}
		}

		public override void Flush()
		{
			cmr.O(T);
			Writer.xK(R);
			Writer.xS(this.G);
			bool single = cmr.QG() == 1;
			if (single)
			{
				Writer.l(cmr.Cf(0));
			}
			else
			{
				Writer.xE(cmr);
			}
		}

		public override void WriteChars(char[] buffer, int offset, int count)
		{
			Writer.X(new string(buffer, offset, count));
		}

		public override void Close()
		{
			bool open = Writer != null;
			if (open)
			{
				Writer.p();
			}
		}

		/// <summary>
		/// The explicit interface member forwards the callback to AdvanceRow, so it runs the same
		/// steps whether called through IJsonOperation or directly.
		/// </summary>
		void IJsonOperation.xH(RSSBus.RSBContext context) { AdvanceRow(context); }

		public void AdvanceRow(RSSBus.RSBContext context)
		{
			// f is incremented before the push, so it already includes the row being pushed.
			f++;
			context.PushItem();
		}
	}
}
