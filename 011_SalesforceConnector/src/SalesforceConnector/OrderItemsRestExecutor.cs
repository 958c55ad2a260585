/*
 * Reads one order and its order items from the Salesforce REST order endpoint in two passes and
 * emits one row per item that also carries the order's values. Execute first downloads the order
 * URL while collectingLinks is true. Each parsed record comes back through OnJsonRecord to
 * ApplyOrderItemResults, which gathers the record's own URL and every item URL into linkUrls.
 * Execute then clears collectingLinks and downloads each gathered URL in turn. The first row of
 * that pass is buffered as name/value pairs, and each later row gets those pairs as Order-prefixed
 * columns before EndRow. DownloadJson serves both passes and picks its repeat path from
 * collectingLinks.
 */
using EvdeFen.Sql;
using System;

namespace SalesforceConnector
{
	/// <summary>
	/// Adapter for "OrderItemsRest" table rows - calls the Salesforce REST order endpoint directly.
	/// </summary>
	class OrderItemsRestExecutor : SalesforceStatementProcessor, ICommand, IJsonResponseHandler
	{
		/// <summary>
		/// Order fields stored as pairs: a column name at each even position, followed by its
		/// value.
		/// </summary>
		private readonly ItemList<string> bufferedValues = new ItemList<string>();

		/// <summary>
		/// Stays true until the first row of the second pass has been buffered; that row comes from
		/// the first URL in linkUrls.
		/// </summary>
		private bool isFirstRow = true;
		/// <summary>
		/// Switches ApplyOrderItemResults between gathering links and emitting rows, and switches
		/// DownloadJson's repeat path; Execute flips it once, after the first download.
		/// </summary>
		private bool collectingLinks = true;

		/// <summary>
		/// The first entry is the first record's attributes.url, so that record is downloaded
		/// before any item and fills bufferedValues.
		/// </summary>
		private readonly ItemList<string> linkUrls = new ItemList<string>();

		public OrderItemsRestExecutor()
		{
		}

		/// <summary>
		/// Executes a query operation.
		/// </summary>
		public void Execute(CommandContext context)
		{
			Initialize(context);

			// Get orderId from WHERE clause.

			string orderId = ConnectionStringParser2.wn(ParsedStatement.GetSelect().GetCriteria(), "OrderId");

			// Without an OrderId in the WHERE clause no request is made.
			if (StringUtil.IsNullOrEmpty(orderId))
			{
				throw ErrorFactory2.L("", "OrderId is required when executing SELECT statements against the OrderItemsRest table.");
			}

			// Get API Version.

			string apiVersion = StringUtil.Coalesce(Connection.GetConnectionProperty("ApiVersion"), "50.0");

			// Download base information and store off links in the URL collection.

			string orderUrl = StringUtil.YG(RequestParams.GetValue("ServerUrl"), "/services/.*", "/services/data/v" + apiVersion + "/commerce/sale/order/") + orderId;

			// First pass: every record returned here is routed to ApplyOrderItemResults, which
			// only fills linkUrls.
			DownloadJson(context, orderUrl);

			// Must be cleared before the loop so the link downloads produce rows instead of adding
			// more links.
			collectingLinks = false;

			// Now download all link URLs.

			GenericEnumerator<string> links = linkUrls.o();

			try
			{
				while (links.MoveNext())
				{
					string link = links.Current;

					// Each stored link is combined with ServerUrl and the "/services/.*" pattern,
					// in the same way as the order URL above.
					string linkUrl = StringUtil.YG(RequestParams.GetValue("ServerUrl"), "/services/.*", link);

					DownloadJson(context, linkUrl);
				}
			}
			finally
			{
				if (links != null)
				{
					((IDisposable)links).Dispose();
				}
			}
		}

		/// <summary>
		/// Handles logic associated with a row read event.
		/// </summary>
		void IJsonResponseHandler.OnJsonRecord(CommandContext context) { ApplyOrderItemResults(context); }
		public void ApplyOrderItemResults(CommandContext context)
		{
			if (collectingLinks)
			{
				linkUrls.Add(context.GetCurrentRow().GetValue("attributes.url"));

				int index = 0;

				// Scans numbered item records upward from 0 and stops at the first empty URL; with
				// items 0 and 1 present, index 2 ends the scan and three URLs are stored in all.
				while (!StringUtil.IsNullOrEmpty(context.GetCurrentRow().GetValue("orderitems.records." + index + ".attributes.url")))
				{
					linkUrls.Add(context.GetCurrentRow().GetValue("orderitems.records." + index + ".attributes.url"));

					index++;
				}

				return;
			}

			// Buffer the order row, then emit the item rows with the order values.

			if (isFirstRow)
			{
				// Every column of the first second-pass row goes into the buffer; that row does
				// not reach EndRow here.
				string[] names = context.GetCurrentRow().ListNames();

				for (int index = 0; index < names.Length; index++)
				{
					bufferedValues.Add(names[index]);

					bufferedValues.Add(context.GetCurrentRow().GetValue(names[index]));
				}

				isFirstRow = false;
			}
			else
			{
				// Steps two entries at a time; a buffer of [Status, Draft, Type, X] adds
				// OrderStatus=Draft and OrderType=X to the current row.
				for (int index = 0; index < bufferedValues.Ih(); index += 2)
				{
					context.AddColumn("Order" + bufferedValues.Bh(index), bufferedValues.Bh(index + 1));
				}

				context.EndRow();
			}
		}

		public string GetDescription()
		{
			string description = null;

			return description;
		}

		void DownloadJson(CommandContext context, string url)
		{
			HttpRequest request = new HttpRequest(this.RequestParams);

			request.Nr(url);
			request.T("Bearer " + this.RequestParams.GetValue("SessionId"));
			request.lS("application/json");
			request.k("application/json");

			NameDictionary<string, string[]> errorPaths = new NameDictionary<string, string[]>();

			errorPaths.Nv("errorcodepath", new string[] { "/json/errorCode" });
			errorPaths.Nv("errormessagepath", new string[] { "/json/message" });

			ErrorPathMap errorMap = new ErrorPathMap(errorPaths);

			BatchRequestBuilder responseParser = new BatchRequestBuilder(context);

			ItemList<string> repeatPaths = new ItemList<string>();

			// First-pass responses hold records under /json/records, while each link response is
			// read as a single record at /json.
			if (collectingLinks)
			{
				repeatPaths.Add("/json/records");
			}
			else
			{
				repeatPaths.Add("/json");
			}

			responseParser.k(repeatPaths);
			responseParser.o(this);
			responseParser.Q(errorMap);

			try
			{
				HttpRequestExecutor executor = new HttpRequestExecutor(request, responseParser);

				executor.o();
			}
			catch (ApiException)
			{
				// Checks whether the error code and message could be read from the JSON paths
				// registered above; if not, the original exception is rethrown unchanged.
				ApiException error = errorMap.n();

				if (error != null)
				{
					string errorMessage = StringUtil.GetErrorMessage(error);

					// This one Salesforce message becomes NoOrderItemsException; any other parsed
					// error is thrown as it is.
					if (errorMessage.Contains("[INVALID_FILTER_VALUE] No records return for given filter criteria and Order Id"))
					{
						throw new NoOrderItemsException(errorMessage);
					}
					else
					{
						throw error;
					}
				}

				throw;
			}
		}
	}

	/// <summary>
	/// Describes a join between two tables.
	/// </summary>
	class JoinNode
	{
		public SqlTable Table;
		public SqlTable JoinedTable;
		public JoinType JoinType;

		public string JoinCondition;
		public string Alias;
		/// <summary>
		/// Points to another JoinNode, so several joins can be held as a chain.
		/// </summary>
		public JoinNode Next;

		public bool isOuter = false;
		public bool isFiltered = false;
		public bool isImplicit = false;
	}
}
