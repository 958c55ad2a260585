/*
 * Lists the users of a SharePoint group or role. Exec configures a session proxy with this object
 * as its listener, adds group and role filters as query strings, and calls Save. The only method
 * here that appends to GeneratedColumn_List is d, which wraps its arguments in a UserInfo, so Exec
 * emits one output item per d call made after the list is cleared. currentContext holds the
 * running context so that fillContext and the upload handler can write to it.
 */
using System;
using RSSBus;

namespace SharePointConnector
{
	internal class GroupUsersOperation : RSBOperation, ISessionListener
	{

		public string Info()
		{
			string info = "";

			return info;
		}

		public void Exec(RSBContext context)
		{
			this.currentContext = context;

			this.proxy = new SessionProxy(this);
			SharePointConnectionBuilder.ConfigureConnection(context, proxy);
      // On a restricted platform the proxy is told to use the platform HTTP client, and this is
      // set before Save so the call made there uses it.
      if (StringUtil.IsRestrictedPlatform())
      {
         StringUtil.PrepareServiceCall(context, null);
         this.proxy.Query("UsePlatformHTTPClient=true");
      }

      this.GeneratedColumn_List.Clear();
			
			try
			{
				// Group and role are independent filters: with both inputs set, both UserGroup=
				// and UserRole= queries are added, and with neither, Save runs with no filter
				// query added.
				Boolean noGroup = StringUtil.IsEmpty(context.GetInput("group"));
				if ((false == noGroup))
				{
					this.proxy.Query("UserGroup=" + context.GetInput("group"));
				}
				Boolean noRole = StringUtil.IsEmpty(context.GetInput("role"));
				if ((false == noRole))
				{
					this.proxy.Query("UserRole=" + context.GetInput("role"));
				}
				this.proxy.Save();

			}
			catch (ConnectionException err)
			{
				SharePointConnectionBuilder.LogConnectionFailure(context, this.proxy, err);
				SharePointConnectionBuilder.ThrowMappedError(context, err);
			}
			SharePointConnectionBuilder.LogConnectionDetails(context, this.proxy);

			for (int i = 0; (i < this.GeneratedColumn_List.Size()); i++)
			{
				fillContext((UserInfo)(this.GeneratedColumn_List.Get(i)));
			}
		}

		private void fillContext(UserInfo row)
		{
			currentContext.SetOutput("id", row.Id);
			currentContext.SetOutput("name", row.Name);
			currentContext.SetOutput("email", row.Email);
			currentContext.SetOutput("loginname", row.LoginName);
			currentContext.SetOutput("notes", row.Notes);
			currentContext.SetOutput("securityid", row.SecurityId);
			// Convert.ToString on a bool yields "True" or "False", so these two outputs are always
			// one of those exact strings.
			currentContext.SetOutput("isindomaingroup", Convert.ToString(row.IsDomainGroup));
			currentContext.SetOutput("issiteadmin", Convert.ToString(row.IsSiteAdmin));
			currentContext.PushItem();

		}

		public void Qv(int statusCode, string statusText)
		{
		}

		/// <summary>
		/// cancel[0] is handed to the upload and overwritten with its result, so the one-element
		/// array works as an in/out flag back to the caller.
		/// </summary>
		public void xd(byte[] bytes, string contentType, string fileName, string location, bool[] cancel)
		{
			try
			{
				cancel[0] = BlobUploader.Upload(this.currentContext, bytes, cancel[0]);
			}
			catch (Exception e)
			{
			}
		}

		public void pf(string url)
		{
		}

		public void xx(string id, string title, string list, string baseTemplateId, string baseTemplateUrl)
		{
		}

		public void p(string description, bool hidden, string id, string name, long permissions, string roleType)
		{
		}

		/// <summary>
		/// Rows are buffered here rather than written directly, and Exec writes them only after
		/// Save returns and connection details are logged.
		/// </summary>
		public void d(string email, string id, bool isDomainGroup, bool isSiteAdmin, string loginName, string name, string notes, string securityId)
		{
			UserInfo row = new UserInfo();
			row.Email = email;
			row.Id = id;
			row.Name = name;
			row.LoginName = loginName;
			row.Notes = notes;
			row.SecurityId = securityId;
			row.IsDomainGroup = isDomainGroup;
			row.IsSiteAdmin = isSiteAdmin;
			this.GeneratedColumn_List.Add(row);
		}
		private RSBContext currentContext;

		private SessionProxy proxy;
		private ItemList GeneratedColumn_List = new ItemList();
   }

   internal sealed class UserInfo
   {
      public string Id = "";
      public string Name = "";
      public string Email = "";
      public string LoginName = "";
      public string Notes = "";
      public string SecurityId = "";
      public Boolean IsDomainGroup = false;
      public Boolean IsSiteAdmin = false;
   }
}
