using System;

namespace SalesforceConnector
{
    /// <summary>
    /// Sends one SOAP call for an operation on its session (logging in first when it has none):
    /// the method in its namespace at the server address (or the metadata address), the
    /// parameters the operation writes, the SessionHeader; each record at the result path goes
    /// to the handler (the operation's CollectErrors, which pushes rows that carry no error).
    /// </summary>
    internal static class SoapCall
    {
        public const string Enterprise = "urn:enterprise.soap.sforce.com";
        public const string Metadata = "http://soap.sforce.com/2006/04/metadata";

        public static void Run(SoapOperationBase operation, CommandContext context, string ns, bool metadataServer, string method, Action<SoapClient> write, string resultPath, IResponseHandler handler)
        {
            operation.k = context;
            operation.EnsureConnection(context);
            SoapClient client = operation.soapClient;
            client.HQ(ns);
            client.HA(metadataServer ? MetadataUrl(operation) : operation.serverUrl);
            client.y(method);
            if (write != null) write(client);
            client.M(client.i() + "<SessionHeader xmlns=\"" + ns + "\"><sessionId>" + StringUtil.XmlEscape(operation.sessionId) + "</sessionId></SessionHeader>");
            string envelope = client.L();
            operation.errorBuilder = new TextBuilder();
            operation.hasErrors = false;
            operation.throwSoapErrors = StringUtil.GetBoolean(context.GetInput("throwsoaperrors"), true);
            SoapRequest request = new SoapRequest(context);
            request.i(handler ?? operation);
            try
            {
                request.f(envelope, null, resultPath, true);
            }
            finally
            {
                client.n();
            }
            if (operation.hasErrors && operation.throwSoapErrors)
            {
                throw new ConnectorException(operation.errorBuilder.ToString());
            }
        }

        /// <summary>The metadata address of the session; the server address with /Soap/m/ when the login gave none.</summary>
        public static string MetadataUrl(SoapOperationBase operation)
        {
            if (!StringUtil.IsNullOrEmpty(operation.metadataServerUrl)) return operation.metadataServerUrl;
            string server = operation.serverUrl ?? "";
            int index = server.IndexOf("/Soap/c/", StringComparison.OrdinalIgnoreCase);
            return index < 0 ? server : server.Substring(0, index) + "/Soap/m/" + server.Substring(index + 8);
        }

        /// <summary>The REST address of the session: the server address up to /services/ plus the path.</summary>
        public static string RestUrl(SoapOperationBase operation, CommandContext context, string path)
        {
            string server = operation.serverUrl ?? "";
            int index = server.IndexOf("/services/", StringComparison.OrdinalIgnoreCase);
            string root = index < 0 ? server.TrimEnd('/') : server.Substring(0, index);
            string version = StringUtil.Coalesce(context.GetInput("apiversion"), "50.0");
            return root + "/services/data/v" + version + path;
        }
    }
}
