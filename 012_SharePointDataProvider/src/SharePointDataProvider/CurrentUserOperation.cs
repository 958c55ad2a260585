namespace SharePointDataProvider
{
	/// <summary>
	/// Retrieves the user the connection is signed in as ({Url}/_api/web/currentuser): Id, Title,
	/// Email and IsSiteAdmin.
	/// </summary>
	internal class CurrentUserOperation : IOperation, IResponseHandler
	{
		private string urlTemplate = @"{0}/_api/web/currentuser";

		public void Execute(RequestContext requestObject)
		{
			string url = requestObject.GetInputValue("Url");
			try {
				this.urlTemplate = StringHelper.Format(this.urlTemplate, url);
				HttpRequest httpReq = new HttpRequest(requestObject.mx());
				HttpResponseReader httpReqData = new HttpResponseReader(httpReq);

				// The token is sent as a Bearer header.
				httpReq.y("Bearer " + requestObject.GetInputValue("OAuthAccessToken"));
				// Verbose OData wraps the payload in "d", which is why the reader starts at
				// /json/d.
				httpReq.qj("application/json;odata=verbose");
				httpReq.wT(this.urlTemplate);

				string response = new HttpSender().I(httpReqData, "GET");
				// Any status but 200 fails with that status code and the response body as the
				// message.
				if (httpReqData.e() == 200)
				{
					ResponseWriter responseWriter = new ResponseWriter(requestObject);
					responseWriter.y(this);
					responseWriter.X(response, "/json/d");
				}
				else
				{
					throw new ConnectorException(httpReqData.e().ToString(), "The current user could not be read: " + response);
				}
			} catch (System.Net.WebException e) {
				throw new ConnectorException("500", StringHelper.GetMessage(e));
			}
		}

		// Keeps the four outputs of GetCurrentUser.
		public void ProcessResponse(RequestContext requestObject)
		{
			ConnectionParameters user = requestObject.mr();
			string id = user.GetValue("Id");
			string title = user.GetValue("Title");
			string email = user.GetValue("Email");
			string isSiteAdmin = user.GetValue("IsSiteAdmin");
			user.mo("*");
			// Only these four fields become outputs, in one pushed row.
			requestObject.SetOutputValue("Id", id);
			requestObject.SetOutputValue("Title", title);
			requestObject.SetOutputValue("Email", email);
			requestObject.SetOutputValue("IsSiteAdmin", isSiteAdmin);
			requestObject.PushOutput();
		}
	}
}
