using System;

namespace SharePointDataProvider
{
	/// <summary>
	/// Custom function to add a folder to the Web.
	/// </summary>
	internal class FolderCreator : IOperation, IResponseHandler
	{
		// this is a method on the url endpoint
		//		https://<site url>/_api/web/folders
		private string urlTemplate = @"{0}/_api/web/folders";


		#region Execution Method
		
		public void Execute(RequestContext requestObject)
		{
			// The route to the folder must already be set from interested columns (e.g. FolderName); 
			string url = requestObject.GetInputValue("Url");
			string folderName = StringHelper.Replace(StringHelper.UrlEncode(StringHelper.Replace(requestObject.GetInputValue("FolderName"), "'", "''")), "+", "%20"); 
			string relativeUrl = StringHelper.Replace(StringHelper.UrlEncode(StringHelper.Replace(requestObject.GetInputValue("RelativeUrl"), "'", "''")), "+", "%20"); 

			try {
				this.urlTemplate = StringHelper.Format(this.urlTemplate, url);
				HttpRequest httpReq = new HttpRequest(requestObject.mx());
				HttpResponseReader httpReqData = new HttpResponseReader(httpReq);

				httpReq.y("Bearer " + requestObject.GetInputValue("OAuthAccessToken"));
				httpReq.qj("application/json;odata=verbose");
				httpReq.O("application/json;odata=verbose");
				
				httpReq.wT(this.urlTemplate);
			
				JsonBuilder requestParams = new JsonBuilder();
				requestParams.q(@"/json/__metadata/type", @"SP.Folder", ValueTypeFactory<StringValueType>.W);
				requestParams.q(@"/json/ServerRelativeUrl", @"/" + relativeUrl + @"/" + folderName, ValueTypeFactory<StringValueType>.W);
				httpReqData.u(requestParams.ToString());

				string response = new HttpSender().I(httpReqData, "POST");

				if (httpReqData.e() == 201)
				{
					// returned data
					ResponseWriter responseWriter = new ResponseWriter(requestObject);
					responseWriter.y(this);
					responseWriter.X(response, "/json/d");
				}				
			} catch (Exception) {
				requestObject.SetOutputValue("Status", "Failure");
				requestObject.PushOutput();
			}
		}

		public string GetSourceTag()
		{
			string text = null;
			return text;
		}
		
		#endregion
		
		#region Callbacks
		
		// In case their is a response from the service.
		public void ProcessResponse(RequestContext requestObject)
		{
			// Set constants.
			string uniqueId = requestObject.mr().GetValue("UniqueId");
			
			// Remove irrelevant info.
			requestObject.mr().mP().Clear();
			requestObject.mr().mo("*");
			
			// Write new columns.
			requestObject.SetOutputValue("Id", uniqueId);		
			
			requestObject.SetOutputValue("Status", "Success");
			requestObject.PushOutput();
		}
		
		#endregion
	}
}
