/*
 * Copies a file on the site to a new server-relative location with a copyTo request. It pushes one
 * output row whose Status is Success only for a 200 result.
 */
namespace SharePointDataProvider
{
	/// <summary>
	/// Copy a document from one place to another.
	/// </summary>
	internal class FileCopier : IOperation
	{
		private string urlTemplate = @"{0}/_api/web/GetFileByServerRelativeUrl('{1}')/copyTo('{2}')";

		public void Execute(RequestContext requestObject)
		{
			string url = requestObject.GetInputValue("Url");
			// Only spaces are replaced; there is no quote doubling or other encoding, and no slash
			// is added, so paths must already be server-relative. For example, /sites/a/My
			// Docs/x.txt becomes /sites/a/My%20Docs/x.txt.
			string srcFileRelativeUrl = StringHelper.Replace(requestObject.GetInputValue("SourceFileRelativeUrl"), " ", "%20"); 
			string destFileRelativeUrl = StringHelper.Replace(requestObject.GetInputValue("DestFileRelativeUrl"), " ", "%20");

			this.urlTemplate = StringHelper.Format(this.urlTemplate, url, srcFileRelativeUrl, destFileRelativeUrl);
			HttpRequest httpReq = new HttpRequest(requestObject.mx());
			HttpResponseReader httpReqData = new HttpResponseReader(httpReq);

			httpReq.y("Bearer " + requestObject.GetInputValue("OAuthAccessToken"));
			httpReq.qj("application/json;odata=verbose");
			httpReq.O("application/json;odata=verbose");

			httpReq.wT(this.urlTemplate);

			httpReqData.j();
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
