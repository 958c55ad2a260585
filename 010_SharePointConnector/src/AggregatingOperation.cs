/*
 * Runs an inner operation with a fresh input item marked FromRecordsAffected=true and gathers
 * every item that operation fires back through FireItem. After the call returns, Exec pushes an
 * "@affectedrows" row and then one row per gathered item, in the order they arrived. The count is
 * the number of gathered items, except that it becomes 1 when countWhenEmpty is set and nothing
 * was gathered.
 */
using System;
using System.Linq;
using RSSBus;
using System.Data.CData;
using System.Data.CData.Util;
using System.Data.CData.Sql;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Web;

namespace SharePointConnector
{
	internal class AggregatingOperation : RSSBus.RSBOperation, RSSBus.RSBCallback
	{
		private readonly bool countWhenEmpty;

		private RSSBus.RSBOperation innerOperation;

		private StringList<RSSBus.RSBItem> collected;

		public void Exec(RSSBus.RSBContext context)
		{
			RSSBus.RSBItem input = ItemFactory.q();
			StringUtil.wK(context.GetInputItem(), input, false);

			// The flag is set on the new item, which is the only input the inner operation
			// receives.
			input.SetAttr("FromRecordsAffected", "true");
			context.Call(this.innerOperation, input, this);

			// Trace: with countWhenEmpty false the gathered count is used even when it is 0. With
			// it true and 0 items, 1 is pushed. With it true and 3 items, 3 is pushed.
			bool useCount = this.countWhenEmpty == false || this.collected.QG() != 0;
			if (!useCount)
			{
				AggregatingOperation.PushAffectedRows(context, 1);
			}
			else
			{
				AggregatingOperation.PushAffectedRows(context, this.collected.QG());
			}

			AggregatingOperation.PushCollected(context, this.collected);
		}

		/// <summary>
		/// Each item is written onto the context's output item through ResultWriter.g and pushed as
		/// its own row. The finally block disposes the enumerator even if a push throws.
		/// </summary>
		public static void PushCollected(RSSBus.RSBContext context, StringList<RSSBus.RSBItem> items)
		{
			RSSBus.RSBItem item;
			ItemEnumerator<RSSBus.RSBItem> enumerator = items.c();
			try
			{
				for (; enumerator.MoveNext();)
				{
					item = enumerator.Current;
					ResultWriter.g(item, context.GetOutputItem());
					context.PushItem();
				}
			}
			finally
			{
				bool present = enumerator != null;
				if (present)
				{
					((IDisposable)enumerator).Dispose();
				}
			}
		}

		public static void PushAffectedRows(RSSBus.RSBContext context, int count)
		{
			RSSBus.RSBItem output = context.GetOutputItem();
			// The count is written as text and pushed as a row of its own, ahead of any data rows.
			output.SetAttr("@affectedrows", string.Concat(count));
			context.PushItem();
		}

		public string Info()
		{
			return null;
		}

		/// <summary>
		/// Callback from the inner operation. Items build up here until Exec pushes them after the
		/// call.
		/// </summary>
		public void FireItem(RSSBus.RSBItem item)
		{
			this.collected.Add(item);
		}
	}
}
