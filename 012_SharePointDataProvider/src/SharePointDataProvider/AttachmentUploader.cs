using System;

namespace SharePointDataProvider
{
	/// <summary>
	/// Custom function to add an attachment to a list item.
	/// </summary>
	internal class AttachmentUploader : IOperation, IResponseHandler
	{
		// this is a method on the url endpoint
		//     https://<siteUrl>/_api/web/lists/GetByTitle('<List Title>')/items(<item Id>)/AttachmentFiles/add(FileName='<file-name>')
		private string urlTemplate = @"{0}/_api/web/lists/GetByTitle('{1}')/items({2})/AttachmentFiles/add(FileName='{3}')";


		#region Execution Method
		
		public void Execute(RequestContext requestObject)
		{
			// The route to the item and file must already be set from interested columns (e.g. ListTitle, ItemId, FileName); 
			string url = requestObject.GetInputValue("Url");
			string listTitle = StringHelper.Replace(StringHelper.UrlEncode(StringHelper.Replace(requestObject.GetInputValue("ListTitle"), "'", "''")), "+", "%20"); 
			string itemId = requestObject.GetInputValue("ItemId");
			string fileName = StringHelper.Replace(StringHelper.UrlEncode(StringHelper.Replace(requestObject.GetInputValue("FileName"), "'", "''")), "+", "%20");
			string inputFilePath = requestObject.GetInputValue("InputFilePath");

			try {
				this.urlTemplate = StringHelper.Format(this.urlTemplate, url, listTitle, itemId, fileName);
				ByteBuffer buffer = new ByteBuffer();
				byte[] data = StringHelper.M(SchemaFileWriter.I(requestObject, inputFilePath, 2));
				buffer.B(data, 0, data.Length);

				HttpRequest httpReq = new HttpRequest(requestObject.mx());
				HttpResponseReader httpReqData = new HttpResponseReader(httpReq);

				httpReq.y("Bearer " + requestObject.GetInputValue("OAuthAccessToken"));
				httpReq.qj("application/json;odata=verbose");
				httpReq.O("application/json;odata=verbose");
				httpReq.wT(this.urlTemplate);
				
				httpReqData.q(buffer.t());
				string response = new HttpSender().I(httpReqData, "POST");

				if (httpReqData.e() == 200)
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
			string relativeUrl = requestObject.mr().GetValue("ServerRelativeUrl");
			
			// Remove irrelevant info.
			requestObject.mr().mP().Clear();
			requestObject.mr().mo("*");
			
			// Write new columns.
			requestObject.SetOutputValue("RelativeUrl", relativeUrl);		
			
			requestObject.SetOutputValue("Status", "Success");
			requestObject.PushOutput();
		}
		
		#endregion
	}
}
