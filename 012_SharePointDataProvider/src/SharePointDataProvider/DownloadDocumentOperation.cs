/*
 * Downloads a document from a SharePoint library by sending an spsDownloadDocument request with
 * this object as the result sink. Before sending, the connection's _subsite is set to the parent
 * path of Library. OnResultReceived sets the result output from each delivered row and pushes it.
 */
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Permissions;
namespace SharePointDataProvider
{
    internal class DownloadDocumentOperation : IOperation, IResultSink
    {
        private RequestContext context;
        public void OnResultReceived(ConnectionParameters result)
        {
            ResultRow row = ((ResultWrapper)(object)result).w();
            context.SetOutputValue("result", row.s("result"));
            context.PushOutput();
        }
        public string GetDefaultSource()
        {
            return null;
        }
        public void Execute(RequestContext request)
        {
            context = request;
            string library = request.GetInputValue("Library");
            ConnectionInfo connection = (ConnectionInfo)request.GetNamedObject("connection");
            connection.SetConnectionProperty("_subsite", SqlOperationBase.GetParentPath(library));
            ConnectionParameters parameters = RecordFactory.A();
            string localFile = request.GetInputValue("File");
            // The FileDownloadStream step is taken only when the File parameter is a FileContent
            // object; the File input string is sent as LocalFile either way.
            object fileParameter = SqlOperationBase.GetParameterValue(request, "File");
            if (fileParameter is FileContent)
            {
                request.ac("FileDownloadStream", fileParameter);
            }
            parameters.SetValue("LocalFile", localFile);
            parameters.SetValue("Library", library);
            parameters.SetValue("list", library);
            parameters.SetValue("Name", request.GetInputValue("Name"));
            parameters.SetValue("RemoteFile", request.GetInputValue("RemoteFile"));
            parameters.SetValue("operationname", "spsDownloadDocument");
            ((DefinitionRegistrar)(object)request).Go(new SharePointOperationDispatcher(), parameters, this);
        }
    }
}
