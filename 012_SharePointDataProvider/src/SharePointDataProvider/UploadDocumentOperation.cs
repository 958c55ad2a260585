using System;

namespace SharePointDataProvider
{
    /// <summary>
    /// spsUploadDocument and UploadDocument: uploads a document to a library. 010 holds the operation (SharePointConnector.UploadDocumentOperation, an RSBOperation); this
    /// part runs that one through RequestContext.RunRsb. The REST schema's UploadDocument (inputs RelativeUrl, InputFilePath,
    /// FileName, Overwrite; outputs Id, Status) is the REST call, written as AttachmentUploader is:
    /// https://&lt;siteUrl&gt;/_api/web/GetFolderByServerRelativeUrl('&lt;RelativeUrl&gt;')/Files/add(url='&lt;FileName&gt;',overwrite=&lt;Overwrite&gt;)
    /// </summary>
    internal class UploadDocumentOperation : SharePointConnector.UploadDocumentOperation, IOperation, IResponseHandler
    {
        private const string UrlTemplate = @"{0}/_api/web/GetFolderByServerRelativeUrl('{1}')/Files/add(url='{2}',overwrite={3})";

        public void Execute(RequestContext context)
        {
            if (context.GetInputValue("RelativeUrl") == null)
            {
                context.RunRsb(this);
                return;
            }
            string folder = StringHelper.Replace(StringHelper.UrlEncode(StringHelper.Replace(context.GetInputValue("RelativeUrl"), "'", "''")), "+", "%20");
            string fileName = StringHelper.Replace(StringHelper.UrlEncode(StringHelper.Replace(context.GetInputValue("FileName"), "'", "''")), "+", "%20");
            string overwrite = ExceptionHelper.ToBoolean(context.GetInputValue("Overwrite"), false) ? "true" : "false";
            try
            {
                ByteBuffer buffer = new ByteBuffer();
                byte[] data = StringHelper.M(SchemaFileWriter.I(context, context.GetInputValue("InputFilePath"), 2));
                buffer.B(data, 0, data.Length);

                HttpRequest httpReq = new HttpRequest(context.mx());
                HttpResponseReader httpReqData = new HttpResponseReader(httpReq);
                httpReq.y("Bearer " + context.GetInputValue("OAuthAccessToken"));
                httpReq.qj("application/json;odata=verbose");
                httpReq.O("application/json;odata=verbose");
                httpReq.wT(StringHelper.Format(UrlTemplate, context.GetInputValue("Url"), folder, fileName, overwrite));
                httpReqData.q(buffer.t());
                string response = new HttpSender().I(httpReqData, "POST");
                if (httpReqData.e() == 200)
                {
                    ResponseWriter responseWriter = new ResponseWriter(context);
                    responseWriter.y(this);
                    responseWriter.X(response, "/json/d");
                }
                else
                {
                    context.SetOutputValue("Status", "Failure");
                    context.PushOutput();
                }
            }
            catch (Exception)
            {
                context.SetOutputValue("Status", "Failure");
                context.PushOutput();
            }
        }

        public void ProcessResponse(RequestContext context)
        {
            string id = context.mr().GetValue("UniqueId");
            context.mr().mP().Clear();
            context.mr().mo("*");
            context.SetOutputValue("Id", id);
            context.SetOutputValue("Status", "Success");
            context.PushOutput();
        }
    }
}
