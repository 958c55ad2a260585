/*
 * Uploads one file or a batch of files as Salesforce Document records in the folder named by
 * FolderId. Several temp-table rows, several FolderIds or any FolderPath send the input through
 * DocumentBatchWriter. Otherwise one file is taken from Base64Data and Name, or from FullPath, and
 * is either emitted as a row or added with AddRecordOperation. Both kinds of request report back
 * through OnRecord on this instance, which uses isBatch to choose between storing the single
 * response and starting the batch add while collecting ids for EmitIds.
 */
using System;

using EvdeFen.Sql;

namespace SalesforceConnector
{
  internal class DocumentUploadOperation : SalesforceStatementProcessor, ICommand, IExecutionContext
  {
    private bool isBatch;
    private bool batchStarted;
    private string uploadedIds;
    public DocumentUploadOperation()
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
        ((IAuditContext)Connection).i(context.GetInput("ConstraintType"), "UploadDocument");
      }
      DataRow2[] tempRows = new DataRow2[0];
      try
      {
        // Any error while reading the temp table leaves tempRows empty, so the command's own input
        // item is used.
        tempRows = ((IAuditContext)Connection).Kd().M(context.GetInput("DocumentTempTable"));
      }
      catch (System.Exception)
      {
      }
      DataRow2 input = context.GetInputItem();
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
        ((IRequestExecutor)context).Execute(new DocumentBatchWriter(), batchInput, this);
        EmitIds(context, uploadedIds, "id");
      }
      else if (input.GetValueCount("folderid") > 1 || input.GetValueCount("folderpath") > 0)
      {
        isBatch = true;
        ((IRequestExecutor)context).Execute(new DocumentBatchWriter(), input, this);
        EmitIds(context, uploadedIds, "id");
      }
      else
      {
        // FolderId is checked only on the single-file path; batch inputs skip this check.
        if (StringUtil.IsNullOrEmpty(input.GetValue("folderid")))
        {
          throw new ConnectorException("The attribute FolderId is required.");
        }
        string base64Data;
        string name;
        // Inline Base64Data is used only together with a non-empty Name; otherwise the file at
        // FullPath is read.
        if (!StringUtil.IsNullOrEmpty(input.GetValue("base64data")) && !StringUtil.IsNullOrEmpty(input.GetValue("name")))
        {
          base64Data = input.GetValue("base64data");
          name = input.GetValue("name");
        }
        else
        {
          if (StringUtil.IsNullOrEmpty(input.GetValue("fullpath")))
          {
            throw new ConnectorException("You must specify either the Base64Data and the FileName or the FullPath to the file.");
          }
          string fullPath = input.GetValue("fullpath");
          DirectoryReader file = new DirectoryReader(fullPath);
          if (!file.o())
          {
            throw new ConnectorException("Could not locate the file specified in the FullPath.");
          }
          if (StringUtil.IsNullOrEmpty(input.GetValue("name")))
          {
            // Without a name, the text after the last backslash or path separator of the path is used.
            name = StringHelper.S(fullPath, fullPath.LastIndexOfAny(new[] { '\\', System.IO.Path.DirectorySeparatorChar }) + 1, fullPath.Length);
          }
          else
          {
            name = input.GetValue("name");
          }
          base64Data = StringUtil.AA(FileReader.T(context, fullPath, 2));
        }
        // The content type is computed from the final name, whether it was given or taken from the
        // path.
        string contentType = AttachmentUploadCommand.GetColumnInfos(name);
        // Any non-empty isBatchUpload value goes through GetBoolean with true as the fallback, and
        // the fields are emitted as a row with no request sent.
        if (!StringUtil.IsNullOrEmpty(input.GetValue("isBatchUpload")) && StringUtil.GetBoolean(input.GetValue("isBatchUpload"), true))
        {
          context.AddColumn("folderid", input.GetValue("folderid"));
          context.AddColumn("name", name);
          context.AddColumn("body", base64Data);
          context.AddColumn("contenttype", contentType);
          context.EndRow();
        }
        else
        {
          RequestParams.SetValue("timeout", "0");
          RequestParams.SetValue("objectname", "Document");
          RequestParams.SetValue("new:folderid", input.GetValue("folderid"));
          RequestParams.SetValue("datatype:folderid", "String");
          RequestParams.SetValue("new:name", name);
          RequestParams.SetValue("datatype:name", "String");
          RequestParams.SetValue("new:body", base64Data);
          RequestParams.SetValue("datatype:body", "String");
          RequestParams.SetValue("new:contenttype", contentType);
          RequestParams.SetValue("datatype:contenttype", "String");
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
        // Only the first batch record starts the add request with its XMLBatchContent and a
        // timeout of 0; records from that nested request only add their ids.
        if (!batchStarted)
        {
          batchStarted = true;
          RequestParams.SetValue("timeout", "0");
          RequestParams.SetValue("objectname", "Document");
          RequestParams.SetValue("XMLBatchContent", row.GetValue("XMLBatchContent"));
          ((IRequestExecutor)ExecutionContext).Execute(new AddRecordOperation(), RequestParams, this);
        }
        // Empty ids are left out of the list.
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
