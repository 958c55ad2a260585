/*
 * Gets session details for a connection. It reuses the _sessionid, _serverurl and
 * _metadataserverurl properties already on the connection when the okta check passes, mfatype is
 * set and a session id exists. Otherwise it runs SessionLoginCommand with this object as callback
 * and reads the details from the first collected record. A Timestamp tick count is stored as well.
 */
using System;

namespace SalesforceConnector
{
	internal class SessionCapture : IExecutionContext
	{
        public string SessionId = "";
        public string ServerUrl = "";
        public string MetadataServerUrl = "";
        public string Timestamp = "";

        private IRecordList records = new IRecordList();

        public void Capture(CommandContext proc, DataRow2 request, int seconds)
        {
            IAuditContext connection = (IAuditContext)proc.GetObject("connection");

            bool skip = !StringUtil.EqualsIgnoreCase(request.GetValue(""), "okta") || StringUtil.IsNullOrEmpty(request.GetValue("mfatype")) || StringUtil.IsNullOrEmpty(connection.GetConnectionProperty("_sessionid"));
            if (!skip)
            {
                this.SessionId = connection.GetConnectionProperty("_sessionid");
                this.ServerUrl = connection.GetConnectionProperty("_serverurl");
                this.MetadataServerUrl = connection.GetConnectionProperty("_metadataserverurl");
            }
            else
            {
                // The request is flagged hidden from the log file only around the login call.
                request.SetValue("hiderequestfromlogfile", "true");
                proc.Execute(new SessionLoginCommand(), request, this);
                request.SetValue("hiderequestfromlogfile", null);

                // retrieve the login information from the supplied results
                skip = this.records.n() <= 0;
                if (!skip)
                {
                    IResponseRecord record = (IResponseRecord)this.records.M(0);
                    this.SessionId = record.o("sessionid");
                    this.ServerUrl = record.o("serverurl");
                    this.MetadataServerUrl = record.o("metadataserverurl");
                }
                // Clearing lets the next Capture start empty. With no records, the fields keep
                // their earlier values.
                this.records.Clear();
            }

            skip = seconds <= 0;
            if (!skip)
            {
                // Each unit of seconds adds 600000000 ticks to DateTime.Now; zero or negative
                // stores the current ticks unchanged.
                this.Timestamp = (DateTime.Now.Ticks + 600000000L * seconds).ToString();
            }
            else
            {
                this.Timestamp = (DateTime.Now.Ticks).ToString();
            }
        }

        void IExecutionContext.OnRecord(DataRow2 row) { HandleResponse(row); }
        public void HandleResponse(DataRow2 row)
        {
            IResponseRecord record = ((IResponseWrapper)row).L();
            this.records.Add(record);
        }
    }
}
