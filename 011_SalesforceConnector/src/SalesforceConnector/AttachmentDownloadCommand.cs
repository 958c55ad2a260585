/*
 * Queries Salesforce Attachment records by Id, by Name within a parent, or by parent ObjectId.
 * Each returned row that has both a name and a body has its body and a path under the local folder
 * passed to FileReader.W, and an output row is emitted with filename and fullpath. Query results
 * arrive through the OnRecord callback, which appends them to the attachments list; Execute walks
 * that list and clears it after each page. When lightningmode is true, the work goes to
 * ContentVersionSaveCommand with the resolved localPath instead.
 */
using System;
using EvdeFen.Sql;
namespace SalesforceConnector {
internal class AttachmentDownloadCommand:ICommand,IExecutionContext {
  private IRecordList attachments=new IRecordList();
  public void Execute(CommandContext context) {
    String nextPage="";
    DataRow2 request=context.CreateRow();
    StringUtil.NC(context.GetInputItem(),request,false);
    SessionConfigurator.ApplyConnectionProperties(context,request);
    // The check runs before the mode is chosen, so ObjectId is required even for an Id lookup
    // whose query does not use it.
    if (StringUtil.IsNullOrEmpty(context.GetInput("ObjectId"))) {
      throw new ConnectorException("The ObjectId field must be specified to retrieve attachments.");
    }
    var localPath="";
    if (StringUtil.IsNullOrEmpty(context.GetInput("localpath"))) {
      localPath=new DirectoryReader(".").c();
    } else {
      localPath=context.GetInput("localpath");
    }
    var lightningMode=StringUtil.GetBoolean(context.GetInput("lightningmode"),false);
    if (lightningMode) {
      request.SetValue("localPath",localPath);
      context.ExecuteCommand(new ContentVersionSaveCommand(),request);
    } else {
      // The first pass picks one query by precedence: Id, then Name, then ObjectId alone. Later
      // passes send the locator held in nextPage, and the loop ends once a page leaves nextPage
      // empty.
      do {
        if (StringUtil.IsNullOrEmpty(nextPage)&&!StringUtil.IsNullOrEmpty(context.GetInput("Id"))) {
          request.SetValue("query","SELECT Name,Body FROM Attachment WHERE Id = '"+StringUtil.dL(context.GetInput("Id"))+"'");
          ((IRequestExecutor)context).Execute(new QueryRequestHandler(),request,this);
        } else if (StringUtil.IsNullOrEmpty(nextPage)&&!StringUtil.IsNullOrEmpty(context.GetInput("Name"))) {
          request.SetValue("query","SELECT Name,Body FROM Attachment WHERE Name = '"+StringUtil.dL(context.GetInput("Name"))+"' And ParentId='"+StringUtil.dL(context.GetInput("ObjectId"))+"'");
          ((IRequestExecutor)context).Execute(new QueryRequestHandler(),request,this);
        } else if (StringUtil.IsNullOrEmpty(nextPage)) {
          request.SetValue("query","SELECT Name,Body FROM Attachment WHERE ParentId = '"+StringUtil.dL(context.GetInput("ObjectId"))+"'");
          ((IRequestExecutor)context).Execute(new QueryRequestHandler(),request,this);
        } else {//query more
          request.SetValue("querylocator",nextPage);
          ((IRequestExecutor)context).Execute(new QueryLocatorHandler(),request,this);
        }
        for (var i=0;i<attachments.n();i++) {
          var row=(IResponseRecord)attachments.V(i);
          if (!StringUtil.IsNullOrEmpty(row.o("body"))&&!StringUtil.IsNullOrEmpty(row.o("name"))) {
            var fileName=StringUtil.L(row.o("name"));
            var fullPath=System.IO.Path.Combine(localPath,fileName);
            String attachmentbase64=row.o("body");
            FileReader.W(context,StringUtil.AR(attachmentbase64),fullPath,2);
            context.AddColumn("filename",fileName);
            context.AddColumn("fullpath",fullPath);
            // nextPage is only updated from rows that pass the name and body check, and the last
            // such row on a page sets the locator for the next pass.
            nextPage=row.o("rows@next");
            context.EndRow();
          }
        }
        // OnRecord only appends, so without this clear the next page would process rows from
        // earlier pages again.
        attachments.Clear();
      } while (!StringUtil.IsNullOrEmpty(nextPage));
    }
  }
  void IExecutionContext.OnRecord(DataRow2 row) { ReadResponse(row); }
  public void ReadResponse(DataRow2 row) {
    var row2=((IResponseWrapper)row).L();
    attachments.Add(row2);
  }
  public String GetRequestPath() {
    String path=null;
    return path;
  }
}
}
