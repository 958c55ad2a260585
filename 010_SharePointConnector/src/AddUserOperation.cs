/*
 * Stages user entries on a SessionProxy and submits them with Open against the group named by the
 * group input. For each loginname input, Exec appends an entry and fills it from the name,
 * loginname, email and notes inputs at the same index. The output echoes only the first entry,
 * with null email and notes replaced by empty strings. The session and context live in fields; xd,
 * the only ISessionListener member that acts, forwards bytes to BlobUploader.c with that context.
 */
using System;
using RSSBus;

namespace SharePointConnector
{
    internal class AddUserOperation : RSBOperation, ISessionListener
    {
        // Fields
        private SessionProxy session;
        private RSBContext context;

        // Methods
        public void Exec(RSBContext context)
        {
            this.context = context;
            this.session = new SessionProxy(this);
            SharePointConnectionBuilder.ConfigureConnection(context, this.session);
            if (StringUtil.q())
            {
                StringUtil.SU(context, null);
                this.session.Query("UsePlatformHTTPClient=true");
            }
            // loginname goes through RequireInputPresent and group through RequireInput, both
            // before anything is staged.
            SharePointConnectionBuilder.RequireInputPresent("loginname", context);
            SharePointConnectionBuilder.RequireInput("group", context);
            try
            {
                // The loginname count sets the number of entries. Extra name, email or notes
                // values are ignored, and shorter lists leave later entries without them. With
                // three loginnames and one email, only entry 0 gets an email.
                for (int i = 0; i < context.GetInputCount("loginname"); i++)
                {
                    this.session.AddGroup();
                    if (context.GetInputCount("name") > i)
                    {
                        this.session.SetGroupTitle(i, context.GetInput("name", i));
                    }
                    if (context.GetInputCount("loginname") > i)
                    {
                        this.session.SetGroupValue(i, context.GetInput("loginname", i));
                    }
                    if (context.GetInputCount("email") > i)
                    {
                        this.session.SetGroupName(i, context.GetInput("email", i));
                    }
                    if (context.GetInputCount("notes") > i)
                    {
                        this.session.SetGroupNote(i, context.GetInput("notes", i));
                    }
                }
                // Open runs once, after all entries are staged. A ConnectionException from staging
                // or from Open is logged and mapped.
                this.session.Open(context.GetInput("group"));
            }
            catch (ConnectionException connectionException)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, this.session, connectionException);
                SharePointConnectionBuilder.ThrowMappedError(context, connectionException);
            }
            // Only entry 0 is echoed back, even when several users were staged.
            context.SetOutput("name", this.session.GetGroupTitle(0));
            context.SetOutput("loginname", this.session.GetGroupValue(0));
            context.SetOutput("email", this.session.GetGroupName(0) ?? "");
            context.SetOutput("notes", this.session.GetGroupNote(0) ?? "");
            context.SetOutput("group", context.GetInput("group") ?? "");
            context.SetOutput("Result", "True");
            context.PushItem();
            // Connection details are logged after the output item has been pushed.
            SharePointConnectionBuilder.LogConnectionDetails(context, this.session);
        }

        public string Info()
        {
            return "";
        }

        public void Qv(int code, string message)
        {
        }

        public void xx(string name, string title, string url, string type, string id)
        {
        }

        public void p(string name, bool isFolder, string url, string type, long size, string modified)
        {
        }

        /// <summary>
        /// Forwards bytes to BlobUploader.c and keeps its result in handled[0]; any exception is
        /// swallowed.
        /// </summary>
        public void xd(byte[] data, string name, string type, string path, bool[] handled)
        {
            try
            {
                handled[0] = BlobUploader.c(this.context, data, handled[0]);
            }
            catch (Exception)
            {
            }
        }

        public void pf(string message)
        {
        }

        public void d(string name, string title, bool isDefault, bool hidden, string url, string type, string id, string owner)
        {
        }
    }
}
