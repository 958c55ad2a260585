/*
 * Lists SharePoint role definitions, choosing one of three session-proxy calls by whether username
 * or groupname is given, with this object as the proxy's listener. p, the only method here that
 * appends to GeneratedColumn_List, buffers a RoleDefinitionInfo per call. After connection details
 * are logged, each buffered row becomes one output item. Here d is empty, while
 * GroupUsersOperation fills d and leaves p empty.
 */
using RSSBus;
using System;

namespace SharePointConnector
{
	internal class RoleDefinitionsOperation : RSBOperation, ISessionListener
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
			SharePointConnectionBuilder.ConfigureConnection(context, this.proxy);
      if (StringUtil.IsRestrictedPlatform())
      {
         StringUtil.PrepareServiceCall(context, null);
         this.proxy.Query("UsePlatformHTTPClient=true");
      }

      // The list is cleared before the proxy call so that rows from an earlier Exec on this
      // instance do not carry over.
      this.GeneratedColumn_List.Clear();
			
			try
			{

				// username wins over groupname: when username is set, Unmount receives it and
				// groupname is ignored, and when neither is set, Drop is called with no argument.
				Boolean noUserName = StringUtil.IsEmpty(context.GetInput("username"));
				if ((false == noUserName))
				{
					this.proxy.Unmount(context.GetInput("username"));
				}
				else
				{
					Boolean noGroupName = StringUtil.IsEmpty(context.GetInput("groupname"));
					if ((false == noGroupName))
					{
						this.proxy.Mount(context.GetInput("groupname"));
					}
					else
					{
						this.proxy.Drop();
					}
				}
			}
			catch (ConnectionException err)
			{
				// Only ConnectionException is logged and mapped; other exceptions propagate.
				SharePointConnectionBuilder.LogConnectionFailure(context, this.proxy, err);
				SharePointConnectionBuilder.ThrowMappedError(context, err);
			}

			SharePointConnectionBuilder.LogConnectionDetails(context, this.proxy);

			for (int i = 0; (i < this.GeneratedColumn_List.Size()); i++)
			{
				fillContext((RoleDefinitionInfo)(this.GeneratedColumn_List.Get(i)));
			}
		}

		private void fillContext(RoleDefinitionInfo row)
		{
			currentContext.SetOutput("ishidden", Convert.ToString(row.Hidden));
			currentContext.SetOutput("description", row.Description);
			currentContext.SetOutput("id", row.Id);
			currentContext.SetOutput("name", row.Name);
			currentContext.SetOutput("roletype", row.RoleType);
			// Permissions is a long written out with Convert.ToString, and ishidden is written as
			// "True" or "False".
			currentContext.SetOutput("permissions", Convert.ToString(row.Permissions));
			currentContext.PushItem();

		}

		public void Qv(int statusCode, string statusText)
		{
		}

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
			RoleDefinitionInfo row = new RoleDefinitionInfo();
			row.Description = description;
			row.Id = id;
			row.Name = name;
			row.Hidden = hidden;
			row.Permissions = permissions;
			row.RoleType = roleType;
			this.GeneratedColumn_List.Add(row);
		}

		public void d(string email, string id, bool isDomainGroup, bool isSiteAdmin, string loginName, string name, string notes, string securityId)
		{
		}
		private RSBContext currentContext;

		private SessionProxy proxy;
		private ItemList GeneratedColumn_List = new ItemList();
   }

   internal sealed class RoleDefinitionInfo
   {
      public Boolean Hidden = false;
      public string Description = "";
      public string Id = "";
      public string Name = "";
      public string RoleType = "";
      /// <summary>
      /// This defaults to -1, and rows built by p always overwrite it with the callback value.
      /// </summary>
      public long Permissions = -1L;
   }
}
