/*
 * Uploads one file or a batch of files as Salesforce ContentVersion records. Execute chooses
 * between a batch through ContentVersionBatchWriter and a single file taken from Base64Data, Title
 * and FileExtension, or from FullPath. A single file is either emitted as a row for batch upload
 * or added with AddRecordOperation. OnRecord on this instance receives the results: it keeps the
 * single response in ResultRows, or, in batch mode, starts the add request from the first record
 * and collects ids for EmitIds.
 */
using System;

using EvdeFen.Sql;

namespace SalesforceConnector
{
  internal class ContentDocumentUploadOperation : SalesforceStatementProcessor, ICommand, IExecutionContext
  {
    private bool isBatch;
    private bool batchStarted;
    private string uploadedIds;

    public ContentDocumentUploadOperation()
    {
      isBatch = false;
      batchStarted = false;
      uploadedIds = "";
    }
    public void Execute(CommandContext context)
    {
      this.Initialize(context);
      if (Connection is IAuditContext)
      {
        ((IAuditContext)Connection).i(context.GetInput("ConstraintType"), "UploadContentDocument");
      }
      DataRow2[] tempRows = new DataRow2[0];
      try
      {
        tempRows = ((IAuditContext)Connection).Kd().M(context.GetInput("ContentDocumentTempTable"));
      }
      catch (System.Exception)
      {
      }
      DataRow2 input = context.GetInputItem();
      // Stays true unless all three inline fields are given; it decides how PathOnClient is built.
      bool fromFullPath = true;
      if (tempRows.Length == 1)
      {
        input = tempRows[0];
      }
      if (tempRows.Length > 1)
      {
        isBatch = true;
        DataRow2 batchInput = context.CreateRow();
        for (int rowIndex = 0; rowIndex < tempRows.Length; rowIndex++)
        {
          foreach (string attribute in tempRows[rowIndex].ListNames())
          {
            batchInput.KN(attribute, tempRows[rowIndex].GetValue(attribute), rowIndex);
          }
        }
        ((IRequestExecutor)context).Execute(new ContentVersionBatchWriter(), batchInput, this);
        EmitIds(context, uploadedIds, "id");
      }
      else if (input.GetValueCount("folderpath") > 0 || input.GetValueCount("fullpath") > 1 || input.GetValueCount("base64data") > 1)
      {
        isBatch = true;
        ((IRequestExecutor)context).Execute(new ContentVersionBatchWriter(), input, this);
        EmitIds(context, uploadedIds, "id");
      }
      else
      {
        string base64Data;
        string title;
        string extension;
        // All three of Base64Data, Title and FileExtension must be non-empty; otherwise FullPath
        // is required.
        if (!StringUtil.IsNullOrEmpty(input.GetValue("base64data")) && !StringUtil.IsNullOrEmpty(input.GetValue("title")) && !StringUtil.IsNullOrEmpty(input.GetValue("fileextension")))
        {
          base64Data = input.GetValue("base64data");
          title = input.GetValue("title");
          extension = input.GetValue("fileextension");
          fromFullPath = false;
        }
        else
        {
          if (StringUtil.IsNullOrEmpty(input.GetValue("fullpath")))
          {
            throw new ConnectorException("You must specify either the Base64Data, Title and the FileExtension or the FullPath to the file.");
          }
          string fullPath = input.GetValue("fullpath");
          DirectoryReader file = new DirectoryReader(fullPath);
          if (!file.o())
          {
            throw new ConnectorException("Could not locate the file specified in the FullPath.");
          }
          if (StringUtil.IsNullOrEmpty(input.GetValue("title")))
          {
            // Without a title, the file name after the last backslash or path separator is used
            // as the title, extension included.
            title = StringHelper.W(fullPath, fullPath.LastIndexOfAny(new[] { '\\', System.IO.Path.DirectorySeparatorChar }) + 1);
          }
          else
          {
            title = input.GetValue("title");
          }
          base64Data = StringUtil.AA(FileReader.T(context, fullPath, 2));
          // The extension comes from the title, taking the text after its last dot. A title
          // without a dot starts at index 0, so the whole title, lowercased, becomes the
          // extension.
          extension = StringHelper.S(title, title.LastIndexOf('.') + 1, title.Length).ToLower();
        }
        // Any non-empty isBatchUpload value goes through GetBoolean with true as the fallback, and
        // the fields are emitted as a row instead of being uploaded.
        if (!StringUtil.IsNullOrEmpty(input.GetValue("isBatchUpload")) && StringUtil.GetBoolean(input.GetValue("isBatchUpload"), true))
        {
          context.AddColumn("title", title);
          context.AddColumn("versiondata", base64Data);
          // For a file read from FullPath, the title already holds the file name, so it serves as
          // PathOnClient; inline data gets title plus "." plus extension.
          context.AddColumn("pathonclient", fromFullPath ? title : (title + "." + extension));
          context.EndRow();
        }
        else
        {
          RequestParams.SetValue("timeout", "0");
          RequestParams.SetValue("objectname", "ContentVersion");
          RequestParams.SetValue("new:title", title);
          RequestParams.SetValue("datatype:title", "String");
          RequestParams.SetValue("new:versiondata", base64Data);
          RequestParams.SetValue("datatype:versiondata", "String");
          // Unlike the emitted row, a direct upload sends the whole FullPath as PathOnClient.
          RequestParams.SetValue("new:pathonclient", fromFullPath ? (input.GetValue("fullpath")) : (title + "." + extension));
          RequestParams.SetValue("datatype:pathonclient", "String");
          // Description is sent as given, even when the input has none.
          RequestParams.SetValue("new:description", input.GetValue("description"));
          RequestParams.SetValue("datatype:description", "String");
          ((IRequestExecutor)context).Execute(new AddRecordOperation(), RequestParams, this);
          IResponseRecord record = (IResponseRecord)ResultRows.V(0);
          context.AddColumn("id", record.o("id"));
          context.EndRow();
          ResultRows.Clear();
        }
      }
    }
    private void EmitIds(CommandContext context, string ids, string columnName)
    {
      if (!StringUtil.IsNullOrEmpty(ids))
      {
        foreach (string id in StringUtil.dL(ids, ","))
        {
          if (!StringUtil.IsNullOrEmpty(id))
          {
            context.AddColumn(columnName, id);
            context.EndRow();
          }
        }
      }
    }
    public void OnRecord(DataRow2 row)
    {
      if (!isBatch)
      {
        IResponseRecord record = ((IResponseWrapper)row).L();
        ResultRows.Add(record);
      }
      else
      {
        if (!batchStarted)
        {
          batchStarted = true;
          RequestParams.SetValue("timeout", "0");
          RequestParams.SetValue("objectname", "ContentVersion");
          RequestParams.SetValue("XMLBatchContent", row.GetValue("XMLBatchContent"));
          ((IRequestExecutor)ExecutionContext).Execute(new AddRecordOperation(), RequestParams, this);
        }
        // Empty ids are skipped here, so failed records add nothing to the list.
        if (!StringUtil.IsNullOrEmpty(row.GetValue("id")))
        {
          uploadedIds = uploadedIds + (row.GetValue("id")) + ",";
        }
      }
    }
    public string GetLabel()
    {
      return null;
    }
  }
}
