/*
 * Builds a SharePoint REST URL naming one attachment of one list item, sends it with the caller's
 * OAuth token through HttpRequest and HttpResponseReader, and pushes a single output row. That
 * row's Status is Success only when e() reports 200.
 */
namespace SharePointDataProvider
{
	/// <summary>
	/// Remove an attachment from the specified List Item.
	/// </summary>
	internal class AttachmentDeleter : IOperation
	{
		private string urlTemplate = @"{0}/_api/web/lists/GetByTitle('{1}')/items({2})/AttachmentFiles('{3}')";

		public void Execute(RequestContext requestObject)
		{
			string url = requestObject.GetInputValue("Url");
			// Single quotes are doubled so the title stays inside the quoted GetByTitle('...')
			// literal; for example, Bob's Tasks becomes Bob''s Tasks. The value is then
			// URL-encoded, and any "+" left by the encoder becomes %20.
			string listTitle = StringHelper.Replace(StringHelper.UrlEncode(StringHelper.Replace(requestObject.GetInputValue("ListTitle"), "'", "''")), "+", "%20"); 
			string itemId = requestObject.GetInputValue("ItemId");
			string fileName = StringHelper.Replace(StringHelper.UrlEncode(StringHelper.Replace(requestObject.GetInputValue("FileName"), "'", "''")), "+", "%20");

			this.urlTemplate = StringHelper.Format(this.urlTemplate, url, listTitle, itemId, fileName);
			HttpRequest httpReq = new HttpRequest(requestObject.mx());
			HttpResponseReader httpReqData = new HttpResponseReader(httpReq);

			httpReq.y("Bearer " + requestObject.GetInputValue("OAuthAccessToken"));
			httpReq.qj("application/json;odata=verbose");
			httpReq.O("application/json;odata=verbose");

			httpReq.wT(this.urlTemplate);

			httpReqData.d();
			if (httpReqData.e() == 200)
			{
				requestObject.mr().SetValue("Status", "Success");
			} else {
				requestObject.mr().SetValue("Status", "Failure");
			}

			requestObject.PushOutput();
		}

		public string GetSourceTag()
		{
			string text = null;
			return text;
		}
	}
}
