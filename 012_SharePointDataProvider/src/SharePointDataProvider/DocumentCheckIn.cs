/*
 * Sends a check-in request for one document, addressed by folder path and file name and carrying a
 * user comment. It pushes one row whose Status is Success only when e() reports 200.
 */
namespace SharePointDataProvider
{
	/// <summary>
	/// Check in the specified document.
	/// </summary>
	internal class DocumentCheckIn : IOperation
	{
		/// <summary>
		/// A slash is placed before {1}, so the path is joined as /RelativeUrl/DocumentName. The
		/// comment and the checkintype value go into the same URL.
		/// </summary>
		private string urlTemplate = @"{0}/_api/web/GetFileByServerRelativeUrl('/{1}/{2}')/CheckIn(comment='{3}',checkintype=0)";

		public void Execute(RequestContext requestObject)
		{
			string url = requestObject.GetInputValue("Url");
			string relativeUrl = StringHelper.Replace(StringHelper.UrlEncode(StringHelper.Replace(requestObject.GetInputValue("RelativeUrl"), "'", "''")), "+", "%20"); 
			string docName = StringHelper.Replace(StringHelper.UrlEncode(StringHelper.Replace(requestObject.GetInputValue("DocumentName"), "'", "''")), "+", "%20");
			// The comment gets the same quote doubling and encoding as the path parts, because it
			// sits inside the quoted comment='...' literal.
			string comment = StringHelper.Replace(StringHelper.UrlEncode(StringHelper.Replace(requestObject.GetInputValue("Comment"), "'", "''")), "+", "%20");

			this.urlTemplate = StringHelper.Format(this.urlTemplate, url, relativeUrl, docName, comment);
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
