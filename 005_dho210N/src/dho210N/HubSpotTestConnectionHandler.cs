/*
 * Checks the connection with one small GET request against a service chosen by the
 * TestConnectionService property, which defaults to contacts. contacts and events each send a
 * single parameter with value 1, and settings sends none. For any other value this code assigns no
 * URL, and the ax.LZ check on o decides whether the unsupported-service error is thrown.
 */
using System;

namespace dho210N
{
    internal class HubSpotTestConnectionHandler : HubSpotRequestHandler, IO
    {
        public void ez(HubSpotOperationContext cmd)
        {
            LoadCall(cmd);

            SetCredentials();
            var testConnectionEndpoint = "contacts";
            // The property is lowercased, so Contacts, CONTACTS and contacts all match the ordinal
            // comparisons below.
            if (!ax.LZ(a.GetConnectionProperty("TestConnectionService")))
            {
                testConnectionEndpoint =
                    a.GetConnectionProperty("TestConnectionService").ToLower();
            }

            if (testConnectionEndpoint.Equals("contacts"))
            {
                o = HubSpotAddresses.BaseAddress(HubSpotAddresses.Kind.mw) + "?";
                T.SetValue("repeateelement", HubSpotAddresses.RowsPath(HubSpotAddresses.Kind.mw));
                // The parameter pair count=1 keeps the test request to a minimal result.
                T.SetValue("paramnames#", "count");
                T.SetValue("paramvalues#", "1");
            }
            else if (testConnectionEndpoint.Equals("events"))
            {
                o = HubSpotAddresses.BaseAddress(HubSpotAddresses.Kind.mt) + "?";
                T.SetValue("repeateelement", HubSpotAddresses.RowsPath(HubSpotAddresses.Kind.mt));
                // The events endpoint names its parameter limit instead of count.
                T.SetValue("paramnames#", "limit");
                T.SetValue("paramvalues#", "1");
            }
            else if (testConnectionEndpoint.Equals("settings"))
            {
                o = HubSpotAddresses.BaseAddress(HubSpotAddresses.Kind.qw) + "?";
                T.SetValue("repeateelement", HubSpotAddresses.RowsPath(HubSpotAddresses.Kind.qw));
            }

            if (ax.LZ(o))
            {
                throw HubSpotErrors.D("TestConnection",
                    "The service specified in the Test Connection Service property is not supported. You can select Contacts, Events, Prospects, or Settings.",
                    new object[0]);
            }

            // Every supported service is sent as a GET. The URL keeps the trailing ? added in its
            // branch.
            T.SetValue("requesttype", "GET");
            T.SetValue("url", o);
            T.SetValue("repeatelement", "GET");
            cmd.Call(new HubSpotPlainRequestOperation(), T);
        }


        public string fl()
        {
            return "";
        }
    }
}
