using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Passes each row a get operation reads on to the context, after the pager has marked the row
	/// that ends a full page of offset or page-number paging with the next page's rows@next.
	/// </summary>
	internal class PagedRowSink : RSBCallback
	{
		private readonly HttpAdoPager pager;
		private readonly RSBContext context;

		public PagedRowSink(HttpAdoPager pager, RSBContext context)
		{
			this.pager = pager;
			this.context = context;
		}

		public void FireItem(RSBItem item)
		{
			int type = pager.GetPagingType();
			if (type == 1 || type == 3)
			{
				pager.SetOutputOffset(item);
			}
			context.PushItem();
		}
	}
}
