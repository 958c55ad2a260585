/*
 * Sends a zip file to the Salesforce Metadata API deploy call, then polls checkDeployStatus until
 * the job leaves a running state. Execute reads the file named by FullPath as base64 and builds
 * the deploy envelope from the boolean options in the input. Once a result id is known, it
 * repeatedly asks for that job's status. OnRecord collects each response's result records into
 * results, which Execute scans and clears every round. The context field is set at the start of
 * Execute because ReadZipFileAsBase64 reads FullPath through it.
 */
using System;
using EvdeFen.Sql;
namespace SalesforceConnector {
internal class DeployCommand:ICommand,IExecutionContext {
  public void Execute(CommandContext context) {
    this.context=context;
    string zipContent=null;
    // This is the wait in milliseconds between status checks. It doubles after each wait, so
    // pauses run 1000, 2000, 4000, 8000 and so on with no upper bound.
    var delay=1000;
    DataRow2 request=context.CreateRow();
    StringUtil.NC(context.GetInputItem(),request,false);
    SessionConfigurator.ApplyConnectionProperties(context,request);
    if (StringUtil.IsNullOrEmpty(request.GetValue("FullPath"))) {
      throw ErrorFactory2.L("",StringUtil.dV("The attribute {0} is required by {1}.","FullPath","Deploy"));
    }
    // Any failure while reading the file is reported through ErrorFactory2 with only its message.
    try {
      zipContent=ReadZipFileAsBase64();
    } catch (System.Exception ex) {
      throw ErrorFactory2.L("",StringUtil.GetErrorMessage(ex));
    }
    var finished=false;
    do {
      // An empty id means the deploy call has not been made yet, so this pass builds the deploy
      // envelope. Once a response supplies an id, later passes poll instead. An id given in the
      // input skips the deploy and polls that job directly.
      if (StringUtil.IsNullOrEmpty(request.GetValue("id"))) {
        var body=new TextBuilder();
        body.du("<deploy xmlns=\"http://soap.sforce.com/2006/04/metadata\"><ZipFile>").du(zipContent).du("</ZipFile>");
        body.du("<DeployOptions>");
        // Each option is rendered by ToBoolText with the default shown, and rollbackOnError is the
        // only one defaulting to true. runTests and testLevel are written only when supplied.
        body.du("<allowMissingFiles>").du(SalesforceStatementProcessor.ToBoolText(request,"allowMissingFiles",false)).du("</allowMissingFiles>");
        body.du("<autoUpdatePackage>").du(SalesforceStatementProcessor.ToBoolText(request,"autoUpdatePackage",false)).du("</autoUpdatePackage>");
        body.du("<checkOnly>").du(SalesforceStatementProcessor.ToBoolText(request,"checkOnly",false)).du("</checkOnly>");
        body.du("<ignoreWarnings>").du(SalesforceStatementProcessor.ToBoolText(request,"ignoreWarnings",false)).du("</ignoreWarnings>");
        body.du("<performRetrieve>").du(SalesforceStatementProcessor.ToBoolText(request,"performRetrieve",false)).du("</performRetrieve>");
        body.du("<purgeOnDelete>").du(SalesforceStatementProcessor.ToBoolText(request,"purgeOnDelete",false)).du("</purgeOnDelete>");
        body.du("<runAllTests>").du(SalesforceStatementProcessor.ToBoolText(request,"runAllTests",false)).du("</runAllTests>");
        if (!StringUtil.IsNullOrEmpty(request.GetValue("RunTests"))) {
          body.du("<runTests>").du(request.GetValue("runTests")).du("</runTests>");
        }
        body.du("<rollbackOnError>").du(SalesforceStatementProcessor.ToBoolText(request,"rollbackOnError",true)).du("</rollbackOnError>");
        body.du("<singlePackage>").du(SalesforceStatementProcessor.ToBoolText(request,"singlePackage",false)).du("</singlePackage>");
        if (!StringUtil.IsNullOrEmpty(request.GetValue("testLevel"))) {
          body.du("<testLevel>").du(request.GetValue("testLevel")).du("</testLevel>");
        }
        body.du("</DeployOptions></deploy>");
        request.SetValue("query",body.ToString());
        // repeatelementpath names the response element that becomes a record. It must match the
        // operation: deployResponse/result here and checkDeployStatusResponse/result when polling.
        request.SetValue("repeatelementpath","/Envelope/Body/deployResponse/result");
      } else {
        request.SetValue("repeatelementpath","/Envelope/Body/checkDeployStatusResponse/result");
        request.SetValue("query","<checkDeployStatus xmlns=\"http://soap.sforce.com/2006/04/metadata\"><asyncProcessId>"+request.GetValue("id")+"</asyncProcessId><includeDetails>true</includeDetails></checkDeployStatus>");
      }
      context.Execute(new CheckDeployHandler(),request,this);
      for (var i=0;i<results.n();i++) {
        var result=(IResponseRecord)results.V(i);
        if (!StringUtil.IsNullOrEmpty(result.o("id"))) {
          if (!StringUtil.IsNullOrEmpty(result.o("status"))) {
            // Pending, InProgress and Canceling, in any case, count as still running. Any other
            // status is final: it produces one output row of job counters, sets finished and
            // leaves the scan.
            if (!(StringUtil.EqualsIgnoreCase(result.o("status"),"pending")||StringUtil.EqualsIgnoreCase(result.o("status"),"inprogress")||StringUtil.EqualsIgnoreCase(result.o("status"),"canceling"))) {
              context.GetCurrentRow().dm(false);
              context.AddColumn("JobId",result.o("id"));
              context.AddColumn("Success",result.o("success"));
              context.AddColumn("Status",result.o("status"));
              context.AddColumn("IgnoreWarnings",result.o("ignoreWarnings"));
              context.AddColumn("numberComponentErrors",result.o("numberComponentErrors"));
              context.AddColumn("numberComponentsDeployed",result.o("numberComponentsDeployed"));
              context.AddColumn("numberComponentsTotal",result.o("numberComponentsTotal"));
              context.AddColumn("numberTestErrors",result.o("numberTestErrors"));
              context.AddColumn("numberTestsCompleted",result.o("numberTestsCompleted"));
              context.AddColumn("numberTestsTotal",result.o("numberTestsTotal"));
              context.EndRow();
              finished=true;
              break;
            }
          }
          // For a job still running, the thread may sleep before the next poll; any exception
          // raised inside this block is swallowed.
          try {
            if (StringUtil.IsNullOrEmpty(context.GetInput(""))) {
              System.Threading.Thread.Sleep(delay);
              delay*=2;
            }
          } catch (System.Exception) {
          }
          // Storing the result id makes the next pass poll instead of redeploying, and keeps the
          // do-while condition true.
          request.SetValue("id",result.o("id"));
        }
      }
      // On the finished path, the loop exits before results is cleared.
      if (finished) {
        break;
      }
      results.Clear();
    } while (!StringUtil.IsNullOrEmpty(request.GetValue("id")));
  }
  /// <summary>
  /// Throws with the resolved path when either DirectoryReader check fails. The lB calls in finally
  /// run even if the read loop throws, and the collected bytes are then passed to StringUtil.AA for
  /// the returned text.
  /// </summary>
  private string ReadZipFileAsBase64() {
    var zipFile=new DirectoryReader(context.GetInput("FullPath"));
    if ((!zipFile.o()||!zipFile.Z())) {
      throw ErrorFactory2.L("","Cannot find the zip file to deploy. Looking for "+zipFile.c());
    }
    var reader=new global::FileReader(zipFile);
    var buffer=new ByteBuffer();
    try {
      var value=-1;
      while ((value=reader.H())!=-1) {
        buffer.lB(value);
      }
    } finally {
      reader.lB();
      buffer.lB();
    }
    var encoded=StringUtil.AA(buffer.L());
    return encoded;
  }
  void IExecutionContext.OnRecord(DataRow2 row) { ReadResponse(row); }
  public void ReadResponse(DataRow2 row) {
    var row2=((IResponseWrapper)row).L();
    results.Add(row2);
  }
  public string GetRequestPath() {
    String path=null;
    return path;
  }
  /// <summary>
  /// Set by Execute and read by ReadZipFileAsBase64, so that helper is only valid during an Execute
  /// call.
  /// </summary>
  internal CommandContext context=null;
  private IRecordList results=new IRecordList();
}
}
