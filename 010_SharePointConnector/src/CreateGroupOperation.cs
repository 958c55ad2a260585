/*
 * Stages records on a SessionProxy from the name, description and permissions inputs, then submits
 * them with Flush. Unlike the user operations, it creates the proxy without a listener and pushes
 * no output item; on success it only logs connection details. A ConnectionException from staging
 * or Flush is logged and mapped.
 */
using RSSBus;

namespace SharePointConnector
{
    internal class CreateGroupOperation : RSBOperation
    {
        // Fields
        private SessionProxy session;
        private RSBContext context;

        // Methods
        public void Exec(RSBContext context)
        {
            this.context = context;
            this.session = new SessionProxy();
            SharePointConnectionBuilder.ConfigureConnection(context, this.session);
            if (StringUtil.q())
            {
                StringUtil.SU(context, null);
                this.session.Query("UsePlatformHTTPClient=true");
            }
            // name must be present before the proxy is touched.
            SharePointConnectionBuilder.RequireInputPresent("name", context);
            try
            {
                // AddRecord is called once, before the loop; the setters then address indices 0
                // through n-1, where n is the number of names.
                this.session.AddRecord();
                for (int i = 0; i < context.GetInputCount("name"); i++)
                {
                    if (context.GetInputCount("name") > i)
                    {
                        this.session.SetRecordValue(i, context.GetInput("name", i));
                    }
                    if (context.GetInputCount("description") > i)
                    {
                        this.session.SetRecordName(i, context.GetInput("description", i));
                    }
                    if (context.GetInputCount("permissions") > i)
                    {
                        // permissions values go through StringUtil.YN before SetRecordNumber.
                        this.session.SetRecordNumber(i, StringUtil.YN(context.GetInput("permissions", i)));
                    }
                }
                this.session.Flush();
            }
            catch (ConnectionException connectionException)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, this.session, connectionException);
                SharePointConnectionBuilder.ThrowMappedError(context, connectionException);
            }
            // Nothing is pushed, so callers get no output item from this operation.
            SharePointConnectionBuilder.LogConnectionDetails(context, this.session);
        }

        public string Info()
        {
            return "";
        }
    }
}
