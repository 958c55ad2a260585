/*
 * Aborts an asynchronous job by sending a jobInfo document with state Aborted to that job's URL,
 * with the session id in the X-SFDC-Session header. Execute requires the id input, calls
 * EnsureConnection so a session exists (logging in if needed), and derives the job URL from
 * serverUrl. It then sends the body and hands the reply to ParseResponse, which turns the jobInfo
 * elements into columns of one output row.
 */
using EvdeFen.Sql;
using System;
using System.Data.Common;
using System.IO.Compression;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.XPath;
namespace SalesforceConnector { 
    internal class AbortJobOperation: SoapOperationBase , ICommand {
        public string GetDescription()
  {
    string description = null;
    return description;
  }
      public void Execute(CommandContext context)
      {
        k = context;
        String jobId = k.GetInput("id");
        // A missing or empty id fails with code 300 before any connection or login is attempted.
        if (StringUtil.IsNullOrEmpty(jobId)) {
          throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.",
              "Id", "AbortJob");
        }
        this.EnsureConnection(context);
        String body = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><jobInfo xmlns=\"http://www.force.com/2009/06/asyncapi/dataload\"><state>Aborted</state></jobInfo>";
        String url = BuildAsyncJobUrl(serverUrl) + jobId;
        HttpRequest request = new HttpRequest(k.GetInputItem());
        request.Nr(url);
        request.lS("application/xml; charset=UTF-8");
        request.T("X-SFDC-Session", sessionId);
        ResponseReader reader = new ResponseReader();
        HttpRequestWriter writer = new HttpRequestWriter(request);
        try
        {
          writer.i(reader);
          writer.g(body);
          writer.i();
          String response = reader.k();
          XmlDocumentWriter document = new XmlDocumentWriter();
          document.RJ(response);

          this.ParseResponse(context, document, "/jobInfo");
        }
        finally
        {
          // This runs in finally, so it happens whether or not sending or parsing throws.
          writer.t();
        }
      }

	    public AbortJobOperation()
	    {
	    }
	}
}
