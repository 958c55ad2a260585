/*
 * Queries the latest ContentVersion records by ContentDocumentId, by Title, or with no filter.
 * Each row with both a title and version data has that data and a path under the local folder
 * handed to FileReader.W, and an output row with filename and fullpath is emitted. OnRecord
 * collects each page's records into versions, and Execute processes and clears them, following
 * rows@next locators until none is returned.
 */
using System;
using EvdeFen.Sql;
namespace SalesforceConnector {
internal class ContentDownloadCommand:ICommand,IExecutionContext {
  private IRecordList versions=new IRecordList();
  public void Execute(CommandContext context) {
    String nextPage="";
    DataRow2 request=context.CreateRow();
    StringUtil.NC(context.GetInputItem(),request,false);
    SessionConfigurator.ApplyConnectionProperties(context,request);
    var localPath="";
    // Without a localpath input, the folder comes from DirectoryReader on ".".
    if (StringUtil.IsNullOrEmpty(context.GetInput("localpath"))) {
      localPath=new DirectoryReader(".").c();
    } else {
      localPath=context.GetInput("localpath");
    }
    do {
      if (StringUtil.IsNullOrEmpty(nextPage)&&!StringUtil.IsNullOrEmpty(context.GetInput("Id"))) {
        request.SetValue("query","SELECT Title,FileExtension,VersionData FROM ContentVersion WHERE ContentDocumentId = '"+StringUtil.dL(context.GetInput("Id"))+"' AND IsLatest = true");
        ((IRequestExecutor)context).Execute(new QueryRequestHandler(),request,this);
      } else if (StringUtil.IsNullOrEmpty(nextPage)&&!StringUtil.IsNullOrEmpty(context.GetInput("Title"))) {
        request.SetValue("query","SELECT Title,FileExtension,VersionData FROM ContentVersion WHERE Title = '"+StringUtil.dL(context.GetInput("Title"))+"' AND IsLatest = true");
        ((IRequestExecutor)context).Execute(new QueryRequestHandler(),request,this);
      } else if (StringUtil.IsNullOrEmpty(nextPage)) {
        request.SetValue("query","SELECT Title,FileExtension,VersionData FROM ContentVersion WHERE IsLatest = true");
        ((IRequestExecutor)context).Execute(new QueryRequestHandler(),request,this);
      } else {
        request.SetValue("querylocator",nextPage);
        ((IRequestExecutor)context).Execute(new QueryLocatorHandler(),request,this);
      }
      for (var i=0;i<versions.n();i++) {
        var row=(IResponseRecord)versions.V(i);
        if (!StringUtil.IsNullOrEmpty(row.o("versiondata"))&&!StringUtil.IsNullOrEmpty(row.o("title"))) {
          // The extension is appended only when present: title Report with fileextension pdf gives
          // Report.pdf, and with no extension gives just Report.
          var fileName=StringUtil.L(row.o("title"))+(StringUtil.IsNullOrEmpty(row.o("fileextension"))?"":"."+row.o("fileextension"));
          var fullPath=System.IO.Path.Combine(localPath,fileName);
          String attachmentbase64=row.o("versiondata");
          FileReader.W(context,StringUtil.AR(attachmentbase64),fullPath,2);
          context.AddColumn("filename",fileName);
          context.AddColumn("fullpath",fullPath);
          // Only rows passing the check above change nextPage, so the last such row on a page
          // decides whether another page is fetched.
          nextPage=row.o("rows@next");
          context.EndRow();
        }
      }
      // ReadResponse keeps appending across requests, so the list must be emptied before the next
      // page.
      versions.Clear();
    } while (!StringUtil.IsNullOrEmpty(nextPage));
  }
  public String GetRequestPath() {
    String path=null;
    return path;
  }
  void IExecutionContext.OnRecord(DataRow2 row) { ReadResponse(row); }
  public void ReadResponse(DataRow2 row) {
    var row2=((IResponseWrapper)row).L();
    versions.Add(row2);
  }
}
}
