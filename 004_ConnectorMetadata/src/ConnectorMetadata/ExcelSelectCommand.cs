/*
 * Builds the Excel request through Initialize, releases any stream source and runs
 * CloseFileOperation. It always deletes a downloaded temporary file, even when a step fails.
 */
using System.Threading;

namespace ConnectorMetadata
{
    internal class ExcelSelectCommand : ExcelOperationBase, ActionBase
    {

        public void Execute(IRequestContext context)
        {
            try
            {
                this.ExecutionContext = context;
                ConnectionProperties properties = RecordFactory.Create();
                this.Initialize(properties);
                this.ReleaseFileStream();
                ((IRequestExecutor)context).RunOperationAsOwnRows(new CloseFileOperation(), properties);
            }
            finally
            {
                // This is the temporary path that DownloadRemoteFile cached in the context.
                string text = (string)ContextObjects.Get(this.ExecutionContext, "TemporaryExcelFile");
                if (!ConnectionUtils.IsNullOrEmpty(text))
                {
                    ConnectionUtils.DeleteFileQuietly(text);
                }
            }
        }


        public string GetLabel()
        {
            return "";
        }
    }
}
