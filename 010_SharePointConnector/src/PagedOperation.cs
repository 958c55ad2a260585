/*
 * Runs an inner operation that a subclass supplies and forwards the items it fires as output rows,
 * holding back up to PageSize items first. While the buffer fills, nothing is emitted. The item
 * that arrives once the buffer is full triggers RegisterColumns, which infers types from the
 * buffered items and reports the columns once. The buffer is then emitted, and later items pass
 * straight through. Without a rows@next input, Exec flushes whatever remains after the inner call,
 * so short results are still registered and emitted.
 */
using System;
using RSSBus;
using System.Data.CData;
using System.Data.CData.Util;
using System.Data.CData.Sql;


namespace SharePointConnector
{
	internal abstract class PagedOperation : RSSBus.RSBOperation, RSSBus.RSBCallback
	{
		/// <summary>
		/// Items held back until the page size is reached or the inner call ends.
		/// </summary>
		private StringList<RSSBus.RSBItem> pendingItems;

		private int pageSize;

		/// <summary>
		/// Counts fired items. Holding back stops once this reaches pageSize.
		/// </summary>
		private int fetchedCount;

		private RSSBus.RSBContext currentContext;

		/// <summary>
		/// Set after the first registration attempt so that columns are reported at most once per
		/// Exec.
		/// </summary>
		private bool columnsRegistered;

		private string tableName;

		public abstract RSSBus.RSBOperation GetInnerOperation();

		public void Exec(RSSBus.RSBContext context)
		{
			EvdeFen.Sql.SqlParser query = (EvdeFen.Sql.SqlParser)context.GetObject("query");
			ConnectionInfo connection = (ConnectionInfo)context.GetObject("connection");
			// The table name comes from the parsed query when there is one, and from the TableName
			// input otherwise. It labels every ColumnInfo reported.
			this.tableName = query == null
				? context.GetInput("TableName")
				: query.GetStatement().GetTableName();

			this.columnsRegistered = false;
			this.currentContext = context;
			this.pendingItems = new StringList<RSSBus.RSBItem>();
			// The PageSize connection property defaults to 100.
			this.pageSize = connection.xZ("PageSize", 100);

			// On a continuation page, fetchedCount starts above pageSize, so every item flushes
			// straight through. Registration then runs on an empty buffer and reports no columns,
			// and no final flush follows.
			bool hasNext = !StringUtil.IsNullOrEmpty(context.GetInput("rows@next"));
			if (hasNext)
			{
				this.fetchedCount = this.pageSize + 1;
				context.Call(this.GetInnerOperation(), context.GetInputItem(), this, null);
			}
			else
			{
				this.fetchedCount = 0;
				context.Call(this.GetInnerOperation(), context.GetInputItem(), this, null);
				this.FlushPending();
			}
		}

		public string Info()
		{
			return null;
		}

		public void FireItem(RSSBus.RSBItem item)
		{
			// Trace with PageSize 100 on a first page: items 1 to 100 are held. The 101st flushes
			// and registers those 100 and is then emitted, as is every later item.
			bool buffering = fetchedCount < pageSize;
			if (!buffering)
			{
				this.FlushPending();
				this.EmitItem(item);
			}
			else
			{
				this.pendingItems.Add(item);
			}

			fetchedCount++;
		}

		private void RegisterColumns()
		{
			ColumnTypeDetector detector;
			bool done = this.columnsRegistered;
			if (!done)
			{
				detector = new ColumnTypeDetector();
				RSSBus.RSBItem item;
				ItemEnumerator<RSSBus.RSBItem> items = this.pendingItems.c();
				try
				{
					for (; items.MoveNext();)
					{
						item = items.get_Current();
						string[] attributes = item.ListAttrs();

						for (int index = 0; index < attributes.Length; index++)
						{
							string attribute = attributes[index];
							detector.M(attribute, item.GetAttr(attribute));
						}
					}
				}
				finally
				{
					done = items == null;
					if (!done)
					{
						((IDisposable)items).Dispose();
					}
				}

				// Ordinals start at 0 and advance only for reported names, so skipping rows@next
				// leaves no gap.
				int ordinal = 0;
				ItemEnumerator<string> names = detector.y().c();
				try
				{
					for (; names.MoveNext();)
					{
						string name = names.get_Current();
						bool isPaging = StringUtil.EqualsIgnoreCase(name, "rows@next");
						if (!isPaging)
						{
							ResultWriter.P(this.currentContext, new EvdeFen.Sql.ColumnInfo(ordinal++, this.tableName, this.tableName, name, name, DataTypeMapper.X(detector.M(name)), detector.U(name)));
						}
					}
				}
				finally
				{
					done = names == null;
					if (!done)
					{
						((IDisposable)names).Dispose();
					}
				}
			}

			// This flag is set even when registration saw no items, so a page never reports
			// columns after its first flush.
			this.columnsRegistered = true;
		}

		private void FlushPending()
		{
			this.RegisterColumns();
			this.EmitPending();
		}

		private void EmitPending()
		{
			RSSBus.RSBItem item;
			ItemEnumerator<RSSBus.RSBItem> items = this.pendingItems.c();
			bool present;
			try
			{
				for (; items.MoveNext();)
				{
					item = items.get_Current();
					this.EmitItem(item);
				}
			}
			finally
			{
				present = items != null;
				if (present)
				{
					((IDisposable)items).Dispose();
				}
			}

			// Clearing after the loop means a later FlushPending emits nothing rather than
			// repeating items.
			this.pendingItems.Clear();
		}

		private void EmitItem(RSSBus.RSBItem item)
		{
			// The output item is cleared and switched to vector mode before it takes the source
			// item's key index and values, so each pushed row carries only that item's columns.
			this.currentContext.GetOutputItem().ClearAttrs(null);
			this.currentContext.GetOutputItem().UseVectorItem(true);
			this.currentContext.GetOutputItem().SetKeyIndex(item.GetKeyIndex());
			this.currentContext.GetOutputItem().SetValues(item.GetValues());
			this.currentContext.PushItem();
		}
	}
}
