/*
 * Stages site group entries on a SessionProxy from parallel name, description, ownerlogin,
 * defaultlogin and ownertype inputs, submits them with Commit, and echoes the first entry as
 * output. The owner type is stored as a number: "user" in any case becomes 0 and anything else 1.
 * On output, 0 reads back as User and any other value as Group. The proxy is created without a
 * listener, and failures from staging or Commit are logged and mapped.
 */
using System;
using RSSBus;

namespace SharePointConnector
{
    internal class SiteGroupOperation : RSBOperation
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
            // name must be present; its count sets how many entries are staged.
            SharePointConnectionBuilder.RequireInputPresent("name", context);
            try
            {
                for (int i = 0; i < context.GetInputCount("name"); i++)
                {
                    this.session.AddItem();
                    // Each optional input is applied only while its own count exceeds i, so
                    // shorter lists leave later entries without that value.
                    if (context.GetInputCount("name") > i)
                    {
                        this.session.SetItemTitle(i, context.GetInput("name", i));
                    }
                    if (context.GetInputCount("description") > i)
                    {
                        this.session.SetItemLabel(i, context.GetInput("description", i));
                    }
                    if (context.GetInputCount("ownerlogin") > i)
                    {
                        this.session.SetItemTag(i, context.GetInput("ownerlogin", i));
                    }
                    if (context.GetInputCount("defaultlogin") > i)
                    {
                        this.session.SetItemText(i, context.GetInput("defaultlogin", i));
                    }
                    if (context.GetInputCount("ownertype") > i)
                    {
                        // Lower-cased before comparison: User and USER give 0, while Group or any
                        // other text gives 1. When ownertype is absent the rank is not set.
                        if (context.GetInput("ownertype", i).ToLower().Equals("user"))
                        {
                            this.session.SetItemRank(i, 0);
                        }
                        else
                        {
                            this.session.SetItemRank(i, 1);
                        }
                    }
                }
                this.session.Commit();
            }
            catch (ConnectionException connectionException)
            {
                SharePointConnectionBuilder.LogConnectionFailure(context, this.session, connectionException);
                SharePointConnectionBuilder.ThrowMappedError(context, connectionException);
            }
            // Only entry 0 is echoed. name falls back to an empty string, while the other values
            // are passed as returned.
            context.SetOutput("defaultlogin", this.session.GetItemText(0));
            context.SetOutput("description", this.session.GetItemLabel(0));
            context.SetOutput("name", this.session.GetItemTitle(0) ?? "");
            context.SetOutput("ownerlogin", this.session.GetItemNote(0));
            // A flag of 0 maps to User and any other value to Group.
            if (this.session.GetItemFlag(0) == 0)
            {
                context.SetOutput("ownertype", "User");
            }
            else
            {
                context.SetOutput("ownertype", "Group");
            }
            context.PushItem();
            // Connection details are logged after the output item has been pushed.
            SharePointConnectionBuilder.LogConnectionDetails(context, this.session);
        }

        public string Info()
        {
            return "";
        }
    }
}
