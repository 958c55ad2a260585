/*
 * Uploads one file or a batch of files as Salesforce Attachment records on the record named by
 * ObjectId. In LightningMode it instead creates a ContentVersion and links it to that record.
 * Execute picks one path. Several rows from the attachment temp table, or an input with several
 * ObjectIds or FullPaths or any FolderPath, go through AttachmentUploadCommand as a batch.
 * Otherwise a single file is taken from Base64Data or FullPath and is emitted as a row, passed to
 * DocumentLinkCreator, or added with AddRecordOperation. The requests report back through OnRecord
 * on this instance, and isBatch, set before each request, tells OnRecord whether to keep the
 * response in ResultRows or collect ids for EmitIds.
 */
using System;

using EvdeFen.Sql;

namespace SalesforceConnector
{
  internal class AttachmentUploadOperation : SalesforceStatementProcessor, ICommand, IExecutionContext
  {
    /// <summary>
    /// Set in Execute before any request runs, because OnRecord reads it to decide how to treat
    /// each incoming record.
    /// </summary>
    private bool isBatch;
    /// <summary>
    /// Ensures only the first batch record starts the add request; later records, including those
    /// from that nested request, only contribute ids.
    /// </summary>
    private bool batchStarted;
    /// <summary>
    /// Comma-terminated id list built in batch mode, e.g. "a,b," for two ids; EmitIds skips the
    /// empty entry after the last comma.
    /// </summary>
    private string uploadedIds;
    public AttachmentUploadOperation()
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
        ((IAuditContext)Connection).i(context.GetInput("ConstraintType"), "UploadAttachment");
      }
      // Starts empty so that, if reading the temp table throws and the catch discards the error,
      // the code below falls back to the command's own input item.
      DataRow2[] tempRows = new DataRow2[0];
      try
      {
        tempRows = ((IAuditContext)Connection).Kd().M(context.GetInput("AttachmentTempTable"));
      }
      catch (System.Exception)
      {
      }
      DataRow2 input = context.GetInputItem();
      // A single temp-table row replaces the input item and takes the single-file path.
      if (tempRows.Length == 1)
      {
        input = tempRows[0];
      }
      // Several temp-table rows are merged into one row, each value passed with its row index, and
      // sent as one batch.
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
        ((IRequestExecutor)context).Execute(new AttachmentUploadCommand(), batchInput, this);
        // The batch request has called OnRecord before this point, so uploadedIds is complete;
        // each id becomes its own output row.
        EmitIds(context, uploadedIds, "id");
      }
      else if (input.GetValueCount("objectid") > 1 || input.GetValueCount("folderpath") > 0 || input.GetValueCount("fullpath") > 1)
      {
        isBatch = true;
        ((IRequestExecutor)context).Execute(new AttachmentUploadCommand(), input, this);
        EmitIds(context, uploadedIds, "id");
      }
      else
      {
        if (StringUtil.IsNullOrEmpty(input.GetValue("objectid")))
        {
          throw new ConnectorException("The attribute ObjectId is required.");
        }
        // LightningMode counts as false when the attribute is missing.
        bool lightningMode = StringUtil.GetBoolean(input.GetValue("LightningMode"), false);
        string base64Data;
        string fileName;
        // Base64Data with FileName takes precedence over FullPath, but only when both are
        // non-empty; in LightningMode they are rejected.
        if (!StringUtil.IsNullOrEmpty(input.GetValue("base64data")) && !StringUtil.IsNullOrEmpty(input.GetValue("filename")))
        {
          if (lightningMode)
          {
            throw new ConnectorException("When 'LightningMode' is set to true, you must specify the 'FullPath' instead of 'Base64Data' and the 'FileName'.'");
          }
          base64Data = input.GetValue("base64data");
          fileName = input.GetValue("filename");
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
          if (StringUtil.IsNullOrEmpty(input.GetValue("filename")))
          {
            // Without a file name, the text after the last backslash or path separator of the
            // path is used, e.g. "C:\docs\a.pdf" or "/docs/a.pdf" gives "a.pdf".
            fileName = StringHelper.S(fullPath, fullPath.LastIndexOfAny(new[] { '\\', System.IO.Path.DirectorySeparatorChar }) + 1, fullPath.Length);
          }
          else
          {
            fileName = input.GetValue("filename");
          }
          byte[] content = FileReader.T(context, fullPath, 2);
          base64Data = StringUtil.AA(content);
        }
        // Computed from fileName, so an explicit FileName, not the extension in FullPath, decides
        // the content type.
        string contentType = AttachmentUploadCommand.GetColumnInfos(fileName);
        // With isBatchUpload equal to "true" in any letter case, the prepared fields are emitted
        // as a row and no request is sent.
        if (!StringUtil.IsNullOrEmpty(input.GetValue("isBatchUpload")) && StringUtil.EqualsIgnoreCase(input.GetValue("isBatchUpload"), "true"))
        {
          context.AddColumn("objectid", input.GetValue("objectid"));
          context.AddColumn("filename", fileName);
          context.AddColumn("body", base64Data);
          context.AddColumn("contenttype", contentType);
          context.EndRow();
        }
        else if (lightningMode)
        {
          RequestParams.SetValue("fileContent", base64Data);
          context.ExecuteCommand(new DocumentLinkCreator(), RequestParams);
        }
        else
        {
          RequestParams.SetValue("objectname", "Attachment");
          RequestParams.SetValue("new:parentid", input.GetValue("objectid"));
          RequestParams.SetValue("datatype:parentid", "String");
          RequestParams.SetValue("new:name", fileName);
          RequestParams.SetValue("datatype:name", "String");
          RequestParams.SetValue("new:body", base64Data);
          RequestParams.SetValue("datatype:body", "String");
          RequestParams.SetValue("new:contenttype", contentType);
          RequestParams.SetValue("datatype:contenttype", "String");
          ((IRequestExecutor)context).Execute(new AddRecordOperation(), RequestParams, this);
          IResponseRecord record = (IResponseRecord)ResultRows.V(0);
          context.AddColumn("id", record.o("id"));
          context.EndRow();
          // Cleared so that the response does not linger in ResultRows after this upload.
          ResultRows.Clear();
        }
      }
    }
    /// <summary>
    /// Splits the comma list and writes one row per non-empty id, so an empty list produces no
    /// rows.
    /// </summary>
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
    /// <summary>
    /// Handles both the single response of AddRecordOperation and the records produced during a
    /// batch.
    /// </summary>
    public void OnRecord(DataRow2 row)
    {
      if (!isBatch)
      {
        IResponseRecord record = ((IResponseWrapper)row).L();
        ResultRows.Add(record);
      }
      else
      {
        // The first batch record starts AddRecordOperation with its XMLBatchContent and a timeout
        // of 0. That nested call re-enters OnRecord with batchStarted already true, so its records
        // only add ids.
        if (!batchStarted)
        {
          batchStarted = true;
          RequestParams.SetValue("timeout", "0");
          RequestParams.SetValue("objectname", "Attachment");
          RequestParams.SetValue("XMLBatchContent", row.GetValue("XMLBatchContent"));
          ((IRequestExecutor)ExecutionContext).Execute(new AddRecordOperation(), RequestParams, this);
        }
        // There is no emptiness check; a missing id adds an empty entry, which EmitIds later
        // skips.
        uploadedIds = uploadedIds + row.GetValue("id") + ",";
      }
    }
    public string GetLabel()
    {
      return null;
    }
  }

  /// <summary>
  /// Links an uploaded file to a record in three steps, each depending on the previous one. It
  /// creates a ContentVersion from fileContent, queries that version's ContentDocumentId, then
  /// creates a ContentDocumentLink to ObjectId with ShareType "I". Each step throws when its
  /// request returns no rows. An Id row is emitted only when the link comes back with a non-empty
  /// id.
  /// </summary>
  internal class DocumentLinkCreator : ICommand
  {
    public void Execute(CommandContext context)
    {
      string contentVersionId = CreateContentVersion(context, context.GetInputItem());
      string contentDocumentId = GetContentDocumentId(context, context.GetInputItem(), contentVersionId);
      bool linked = CreateDocumentLink(context, context.GetInputItem(), contentDocumentId);
      if (linked)
      {
        context.AddColumn("Id", contentDocumentId);
        context.EndRow();
      }
    }
    private static bool CreateDocumentLink(CommandContext context, DataRow2 input, string contentDocumentId)
    {
      // LinkedEntityId is taken from the objectid input, so the caller's input must carry it.
      DataRow2 parameters = CopyInput(context, input);
      string linkedEntityId = input.GetValue("objectid");
      parameters.SetValue("objectname", "ContentDocumentLink");
      parameters.SetValue("new:ContentDocumentId", contentDocumentId);
      parameters.SetValue("new:LinkedEntityId", linkedEntityId);
      parameters.SetValue("new:ShareType", "I");
      DataRow2[] results = context.ExecuteForRows(new AddRecordOperation(), parameters);
      if (results.Length == 0)
      {
        throw new ConnectorException("Unexpected error. Could not create the documentLink. Please make sure you specified correct inputs, otherwise contact our support team.");
      }
      string linkId = results[0].GetValue("id");
      return !StringUtil.IsNullOrEmpty(linkId);
    }
    private static string GetContentDocumentId(CommandContext context, DataRow2 input, string contentVersionId)
    {
      DataRow2 parameters = CopyInput(context, input);
      // The version id is escaped before it is placed inside the quoted literal of the query.
      parameters.SetValue("query", StringUtil.dH("SELECT ContentDocumentId FROM ContentVersion WHERE (Id = '{0}')", EscapeLiteral(contentVersionId)));
      DataRow2[] results = context.ExecuteForRows(new QueryRequestHandler(), parameters);
      if (results.Length == 0)
      {
        throw new ConnectorException("Unexpected error. Could not get the contentDocumentId. Please make sure you specified correct inputs, otherwise contact our support team.");
      }
      return results[0].GetValue("contentdocumentid");
    }
    private static string EscapeLiteral(string value)
    {
      // Backslashes are doubled before quotes are escaped, so the escape added for a quote is not
      // doubled again; e.g. a'b becomes a\'b, and null stays null.
      return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "\\'");
    }
    private static string CreateContentVersion(CommandContext context, DataRow2 input)
    {
      // FullPath is required even though the content comes from fileContent, because it is sent as
      // PathOnClient.
      if (StringUtil.IsNullOrEmpty(input.GetValue("fullpath")))
      {
        throw ErrorFactory2.L("500", "", new object[0]);
      }
      DataRow2 parameters = CopyInput(context, input);
      parameters.SetValue("new:VersionData", input.GetValue("fileContent"));
      parameters.SetValue("new:PathOnClient", input.GetValue("fullpath"));
      parameters.SetValue("objectname", "ContentVersion");
      DataRow2[] results = context.ExecuteForRows(new AddRecordOperation(), parameters);
      if (results.Length == 0)
      {
        throw new ConnectorException("Unexpected error. Could not create the contentVersion. Please make sure you specified correct inputs, otherwise contact our support team.");
      }
      return results[0].GetValue("id");
    }
    /// <summary>
    /// Each step starts from a new row built from the input, so fields set for one request do not
    /// carry into the next.
    /// </summary>
    private static DataRow2 CopyInput(CommandContext context, DataRow2 input)
    {
      DataRow2 copy = context.CreateRow();
      StringUtil.NC(input, copy, false);
      return copy;
    }
    public string GetLabel()
    {
      return null;
    }
  }
}
