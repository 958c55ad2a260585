/*
 * Uploads a file to a document library and can then set metadata on the new item. Execute stores
 * the request context and builds parameters for a nested "spsUploadDocument" call. Its result row
 * comes back through OnResultReceived, which records the item ID and pushes the output. After that
 * call returns, any MetadataName/MetadataValue inputs are applied to the recorded ID through
 * UpdateItem. context must be assigned before the nested call, because OnResultReceived writes to
 * it.
 */
using System;
namespace SharePointDataProvider
{
	internal class FileUploadHandler : IOperation, IResultSink
	{
		private RequestContext context;
		public void OnResultReceived(ConnectionParameters iTuple)
		{
			ResultRow row = ((ResultWrapper)iTuple).w();
			this.context.SetOutputValue("result", row.s("result"));
			// The ID is kept even when ReturnID is off, because the metadata step after the upload
			// needs it.
			this.processedRowId = row.s("ID");
			if (this.returnId)
			{
				this.context.SetOutputValue("ID", this.processedRowId);
				this.context.SetOutputValue("_dlc_DocId", row.s("_dlc_DocId"));
				this.context.SetOutputValue("_dlc_DocIdUrl", row.s("_dlc_DocIdUrl"));
				this.context.SetOutputValue("vti_author", row.s("vti_author"));
				this.context.SetOutputValue("vti_etag", row.s("vti_etag"));
				this.context.SetOutputValue("FileRef", row.s("FileRef"));
			}
			this.context.PushOutput();
		}
		public string GetDefaultPrefix()
		{
			String text = null;
			return text;
		}
		public void Execute(RequestContext iRestCall)
		{
			this.context = iRestCall;
			string text = iRestCall.GetInputValue("Library");
			ConnectionInfo connection = (ConnectionInfo)iRestCall.GetNamedObject("connection");
			// Directs the connection to the library's parent path before the upload is dispatched.
			connection.SetConnectionProperty("_subsite", SqlOperationBase.GetParentPath(text));
			ConnectionParameters restMethodCallParameters = RecordFactory.A();
			int num = iRestCall.mH("MetadataName");
			int num2 = iRestCall.mH("MetadataValue");
			this.returnId = StringHelper.ToBoolean(iRestCall.GetInputValue("ReturnID"), false);
			if (this.returnId)
			{
				restMethodCallParameters.SetValue("ReturnID", "True");
			}
			string restParameter = iRestCall.GetInputValue("File");
			string restParameter2 = iRestCall.GetInputValue("FileContent");
			Object property = SqlOperationBase.GetParameterValue(iRestCall, "File");
			// A FileContent value is passed to the nested call as "FileUploadStream", in addition
			// to the File text.
			if (property is FileContent)
			{
				iRestCall.ac("FileUploadStream", property);
			}
			// Both File and FileContent empty is rejected with a "500" error before anything is
			// sent.
			if (StringHelper.IsNullOrEmpty(restParameter2) && StringHelper.IsNullOrEmpty(restParameter))
			{
				throw new ConnectorException("500", "One of File or FileContent must be specified.");
			}
			restMethodCallParameters.SetValue("File", restParameter);
			restMethodCallParameters.SetValue("FileContent", restParameter2);
			restMethodCallParameters.SetValue("Library", text);
			restMethodCallParameters.SetValue("list", text);
			restMethodCallParameters.SetValue("Name", iRestCall.GetInputValue("Name"));
			restMethodCallParameters.SetValue("operationname", "spsUploadDocument");
			((DefinitionRegistrar)iRestCall).Go(new SharePointOperationDispatcher(), restMethodCallParameters, this);
			// Metadata is applied only when the upload produced an ID and num is nonzero. num and
			// num2 must match.
			if (!StringHelper.IsNullOrEmpty(this.processedRowId) && num != 0)
			{
				if (num != num2)
				{
					throw ExceptionFactory.Create("SharePoint Exception", "Each MetadataName must have a corresponding MetadataValue.", new object[0]);
				}
				StringMap<string, string> metadata = new StringMap<string, string>();
				// With one name entry, both inputs are parsed as value lists and paired by
				// position. If parsing throws a ConnectorException, the raw name and value are
				// stored as a single pair.
				if (num == 1)
				{
					try
					{
						string[] array = SqlOperationBase.ParseValues(iRestCall, iRestCall.GetInputValue("MetadataName"));
						string[] array2 = SqlOperationBase.ParseValues(iRestCall, iRestCall.GetInputValue("MetadataValue"));
						if (array.Length != array2.Length)
						{
							throw ExceptionFactory.Create("SharePoint Exception", "Each MetadataName must have a corresponding MetadataValue.", new object[0]);
						}
						for (int i = 0; i < array.Length; i++)
						{
							metadata.N(array[i], array2[i]);
						}
					}
					catch (ConnectorException)
					{
						metadata.N(iRestCall.GetInputValue("MetadataName"), iRestCall.GetInputValue("MetadataValue"));
					}
				}
				else
				{
					// With several entries, names and values are paired by index through aJ.
					for (int i = 0; i < num; i++)
					{
						metadata.N(iRestCall.aJ("MetadataName", i), iRestCall.aJ("MetadataValue", i));
					}
				}
				SqlOperationBase.UpdateItem(iRestCall, text, metadata, this.processedRowId);
			}
		}
		/// <summary>
		/// Stays empty until a result row arrives, which skips the metadata step.
		/// </summary>
		private string processedRowId = "";
		private bool returnId = false;
	}
}
