/*
 * Queries Salesforce Document records. For each row with both a name and a body, it hands the body
 * and a path under the local folder to FileReader.W and emits filename and fullpath. The first
 * query is chosen by Id, then Name (optionally within Folderid), then Folderid alone, then all
 * documents; later pages follow the rows@next locator. OnRecord fills the documents list, which
 * Execute processes and clears after each page.
 */
using System;
using EvdeFen.Sql;
namespace SalesforceConnector {
internal class DocumentDownloadCommand:ICommand,IExecutionContext {
  private IRecordList documents=new IRecordList();
  public void Execute(CommandContext context) {
    String nextPage="";
    String localpath="";
    DataRow2 request=context.CreateRow();
    StringUtil.NC(context.GetInputItem(),request,false);
    SessionConfigurator.ApplyConnectionProperties(context,request);
    // The timeout value "0" is placed on the request before any query, so every page request
    // carries it.
    request.SetValue("timeout","0");
    if (StringUtil.IsNullOrEmpty(context.GetInput("localpath"))) {
      localpath=new DirectoryReader(".").c();
    } else {
      localpath=context.GetInput("localpath");
    }
    do {
      if (StringUtil.IsNullOrEmpty(nextPage)&&!StringUtil.IsNullOrEmpty(context.GetInput("Id"))) {
        request.SetValue("query","SELECT Name,Body FROM Document WHERE Id = '"+StringUtil.dL(context.GetInput("Id"))+"'");
        ((IRequestExecutor)context).Execute(new QueryRequestHandler(),request,this);
      } else if (StringUtil.IsNullOrEmpty(nextPage)&&!StringUtil.IsNullOrEmpty(context.GetInput("Name"))) {
        // Folderid narrows a Name lookup only when it is given. The clause begins with a space,
        // and the Name part already ends with one before it is appended.
        var folderClause="";
        if (!StringUtil.IsNullOrEmpty(context.GetInput("Folderid"))) {
          folderClause=" AND Folderid = '"+StringUtil.dL(context.GetInput("Folderid"))+"'";
        }
        request.SetValue("query","SELECT Name,Body FROM Document WHERE Name = '"+StringUtil.dL(context.GetInput("Name"))+"' "+folderClause);
        ((IRequestExecutor)context).Execute(new QueryRequestHandler(),request,this);
      } else if (StringUtil.IsNullOrEmpty(nextPage)&&!StringUtil.IsNullOrEmpty(context.GetInput("Folderid"))) {
        request.SetValue("query","SELECT Name,Body FROM Document WHERE Folderid = '"+StringUtil.dL(context.GetInput("Folderid"))+"'");
        ((IRequestExecutor)context).Execute(new QueryRequestHandler(),request,this);
      } else if (StringUtil.IsNullOrEmpty(nextPage)) {
        request.SetValue("query","SELECT Name,Body FROM Document");
        ((IRequestExecutor)context).Execute(new QueryRequestHandler(),request,this);
      } else {//query more
        request.SetValue("querylocator",nextPage);
        ((IRequestExecutor)context).Execute(new QueryLocatorHandler(),request,this);
      }
      for (var i=0;i<documents.n();i++) {
        var row=(IResponseRecord)documents.V(i);
        if (!StringUtil.IsNullOrEmpty(row.o("body"))&&!StringUtil.IsNullOrEmpty(row.o("name"))) {
          var fileName=StringUtil.L(row.o("name"));
          var fullPath=System.IO.Path.Combine(localpath,fileName);
          String attachmentbase64=row.o("body");
          FileReader.W(context,StringUtil.AR(attachmentbase64),fullPath,2);
          context.AddColumn("filename",fileName);
          context.AddColumn("fullpath",fullPath);
          // Only kept rows update nextPage, so the last row passing the check decides whether
          // another page is requested.
          nextPage=row.o("rows@next");
          context.EndRow();
        }
      }
      // OnRecord appends without clearing, so rows from this page must be dropped before the next
      // request.
      documents.Clear();
    } while (!StringUtil.IsNullOrEmpty(nextPage));
  }
  void IExecutionContext.OnRecord(DataRow2 row) { ReadResponse(row); }
  public void ReadResponse(DataRow2 row) {
    var row2=((IResponseWrapper)row).L();
    documents.Add(row2);
  }
  public String GetRequestPath() {
    String path=null;
    return path;
  }
}
}
