/*
 * Sends a single checkDeployStatus request with details for JobId. For each record returned,
 * OnRecord ends the current output row; ReadResponse adds no columns itself.
 */
using System;
using EvdeFen.Sql;
namespace SalesforceConnector {
internal class DeployStatusCommand:ICommand,IExecutionContext {
  public void Execute(CommandContext context) {
    this.context=context;
    DataRow2 request=context.CreateRow();
    StringUtil.NC(context.GetInputItem(),request,false);
    SessionConfigurator.ApplyConnectionProperties(context,request);
    if (StringUtil.IsNullOrEmpty(request.GetValue("JobId"))) {
      ErrorFactory2.L("",StringUtil.dV("The attribute {0} is required by {1}.","JobId","DeployDetails"));
    }
    // This repeat path points at result/details, so each detail element, rather than the summary
    // result, is delivered as a record.
    request.SetValue("repeatelementpath","/Envelope/Body/checkDeployStatusResponse/result/details");
    request.SetValue("query","<checkDeployStatus xmlns=\"http://soap.sforce.com/2006/04/metadata\"><asyncProcessId>"+request.GetValue("JobId")+"</asyncProcessId><includeDetails>true</includeDetails></checkDeployStatus>");
    request.SetValue("deployDetails","true");
    context.Execute(new CheckDeployHandler(),request,this);
  }
  void IExecutionContext.OnRecord(DataRow2 row) { ReadResponse(row); }
  public void ReadResponse(DataRow2 row) {
    this.context.EndRow();
  }
  public string GetRequestPath() {
    String path=null;
    return path;
  }
  private IRecordList results=new IRecordList();
  private CommandContext context=null;
}
}
