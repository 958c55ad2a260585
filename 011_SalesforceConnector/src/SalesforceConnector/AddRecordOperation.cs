/*
 * Creates records: Execute rejects a missing or empty objectname with a QueryException, then
 * passes that name to the shared ExecuteOperation with the action add, which builds the create
 * call from the new: inputs or a custom body and sends it.
 */
using EvdeFen.Sql;
using System.Data.Common;
using System.IO.Compression;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.XPath;
namespace SalesforceConnector { 
    internal class AddRecordOperation: SoapOperationBase , ICommand {
      public string GetDescription()
      {
        string description = null;
        return description;
      }
      public void Execute(CommandContext context)
      {
        if (StringUtil.IsNullOrEmpty(context.GetInput("objectname"))) {
          throw ErrorFactory2.L("QueryException",
              "The 'objectname' input attribute must be specified.");
        }
        k = context;
        ExecuteOperation(context, "add", context.GetInput("objectname"));
      }

	    public AddRecordOperation()
	    {
	    }
	}
}
