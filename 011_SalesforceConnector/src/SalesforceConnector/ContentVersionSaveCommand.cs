/*
 * Finds the ContentDocument ids linked to objectId through ContentDocumentLink. For the given id,
 * or else for each linked id, it queries ContentVersion and passes the first returned row to
 * WriteFile, which emits a FileName and FullPath row. It reads objectId, id and localPath from its
 * input row; AttachmentDownloadCommand supplies localPath in lightning mode. Queries run
 * synchronously through ExecuteForRows instead of a record callback.
 */
using System;
using System.IO;
using EvdeFen.Sql;
namespace SalesforceConnector {
internal class ContentVersionSaveCommand:ICommand {
  public void Execute(CommandContext context) {
    DataRow2 request=context.CreateRow();
    StringUtil.NC(context.GetInputItem(),request,false);
    var objectId=context.GetInput("objectId");
    var id=context.GetInput("id");
    var localPath=context.GetInput("localPath");
    // The link query runs even when id is given, and in that case its result is not used.
    var documentIds=GetContentDocumentIds(context,request,objectId);
    if (StringUtil.IsNullOrEmpty(id)) {
      foreach (var documentId in documentIds) {
        SaveContentVersion(context,request,localPath,documentId);
      }
    } else {
      SaveContentVersion(context,request,localPath,id);
    }
  }
  private static void SaveContentVersion(CommandContext context,DataRow2 data,String localPath,String id) {
    var query=StringUtil.dH("SELECT Title, FileExtension, VersionData FROM ContentVersion WHERE ContentDocumentId = '{0}'",StringUtil.dL(id));
    data.SetValue("query",query);
    var rows=context.ExecuteForRows(new QueryRequestHandler(),data);
    // A document with no version rows produces no output row, and only rows[0] is used. Unlike
    // ContentDownloadCommand, this query has no IsLatest filter.
    if (rows.Length==0) {
      return;
    }
    var title=StringUtil.L(rows[0].GetValue("title"));
    var fileExtension=rows[0].GetValue("fileExtension");
    var versionData=rows[0].GetValue("versionData");
    // Title and extension are joined with a dot; for example, title Plan and extension docx give
    // Plan.docx under localPath.
    var path=StringUtil.M(localPath,title+"."+fileExtension);
    WriteFile(context,path,versionData);
  }
  private static void WriteFile(CommandContext context,string path,string versionData) {
    try {
      if (StringUtil.cc(path)) {
        path=StringUtil.f(path,StringUtil.cd(path));
      }
      FileReader.W(context,StringUtil.AR(versionData),path,2);
      context.AddColumn("FileName",StringUtil.c(path));
      context.AddColumn("FullPath",path);
      context.EndRow();
    } catch (System.IO.IOException ex) {
      throw new ConnectorException(StringUtil.GetErrorMessage(ex));
    }
  }
  private static string[] GetContentDocumentIds(CommandContext context,DataRow2 data,string id) {
    var query=StringUtil.dH("SELECT ContentDocumentId FROM ContentDocumentLink WHERE Linkedentityid = '{0}'",StringUtil.dL(id));
    data.SetValue("query",query);
    var rows=context.ExecuteForRows(new QueryRequestHandler(),data);
    var ids=new string[rows.Length];
    for (var i=0;i<rows.Length;i++) {
      ids[i]=rows[i].GetValue("contentDocumentId");
    }
    var result=ids;
    return result;
  }
  public String GetRequestPath() {
    String path=null;
    return path;
  }
}
}
