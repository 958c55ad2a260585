/*
 * Lists templates from a SharePoint site. Exec configures a stream proxy with this object as its
 * listener and calls Close, and dH, the only method here that appends to GeneratedColumn_List,
 * buffers a TemplateInfo per call. After Close returns and connection details are logged, each
 * buffered TemplateInfo becomes one output item with template and description.
 */
using RSSBus;
using System;

namespace SharePointConnector
{
   internal class TemplatesOperation : RSBOperation, IListCallback
   {
      public void Exec(RSBContext context)
      {
         this.currentContext = context;

         this.proxy = new StreamProxy(this);
			SharePointConnectionBuilder.ConfigureConnection(context, this.proxy);
			if (StringUtil.IsRestrictedPlatform())
			{
				StringUtil.PrepareServiceCall(context, null);
				this.proxy.Query("UsePlatformHTTPClient=true");
			}

         // The list is cleared before Close so that rows from an earlier Exec on this instance are
         // not emitted again.
         this.GeneratedColumn_List.Clear();
			

			try
			{
				// Only ConnectionException from Close is logged and mapped; other exceptions
				// propagate.
				this.proxy.Close();
			}
			catch (ConnectionException err)
			{
				SharePointConnectionBuilder.LogConnectionFailure(context, this.proxy, err);
				SharePointConnectionBuilder.ThrowMappedError(context, err);
			}

			SharePointConnectionBuilder.LogConnectionDetails(context, this.proxy);

			for (int i = 0; (i < this.GeneratedColumn_List.Size()); i++)
			{
				fillContext((TemplateInfo)(this.GeneratedColumn_List.Get(i)));
			}
		}

		private void fillContext(TemplateInfo row)
		{

			if ((row == null))
			{
				return;
			}
			currentContext.SetOutput("template", row.Name);
			currentContext.SetOutput("description", row.Description);
			// Name and description are also passed as the pushed item's title and description.
			currentContext.PushItem(row.Name, row.Description);

		}
		public string Info()
		{
			return "";
		}
      public void Qu(int statusCode, string statusText)
      {
      }

      /// <summary>
      /// e[0] is passed to the upload and replaced by its result, acting as an in/out flag.
      /// </summary>
      public void xH(byte[] bytes, string contentType, string fileName, string location, Boolean[] e)
      {
         try
         {
            e[0] = BlobUploader.Upload(currentContext, bytes, e[0]);
         }
         catch (Exception exception)
         {
         }
      }

      public void pN(string url)
      {

      }

      public void R(string Title, string Url, string statusText, Boolean DefaultDocLib, string DefaultDocLibUrl)
      {
      }

      public void v(string Discussions_Title, string Discussions_Url, string Discussions_DefaultViewUrl, string Discussions_ImageUrl, string Discussions_ItemCount)
      {
      }

      public void Z(string Workspace_Title, string Workspace_Link, string Workspace_DefaultViewUrl, string Workspace_ImageUrl, int Workspace_weight)
      {
      }

      public void H(string Announcements_Title, int Announcements_Columns_Length, int Announcements_Columns_length, string Announcements_Columns_expires, string Announcements_Columns_created, string Announcements_Columns_modifid, string Announcements_Columns_modifiedBy, int Announcements_Columns_length1, string Announcements_Columns_content)
      {
      }

      public void QR(string title, string url)
      {
      }

      /// <summary>
      /// The second argument, statusCode, becomes the template's Name and so the template output;
      /// id and payload are not kept.
      /// </summary>
      public void dH(string id, string statusCode, string description, string payload)
      {
         TemplateInfo row = new TemplateInfo(statusCode, description);
         this.GeneratedColumn_List.Add(row);
      }

      private RSBContext currentContext;

      private StreamProxy proxy;
      private ItemList GeneratedColumn_List = new ItemList();
   }

   /// <summary>
   /// Both fields start as null, so the parameterless constructor leaves them null, unlike the
   /// other row types here, which default to empty strings.
   /// </summary>
   internal sealed class TemplateInfo
   {
      public string Name;
      public string Description;

      internal TemplateInfo()
      {
      }

      internal TemplateInfo(string s, string s1)
      {
         Name = s;
         Description = s1;
      }
   }
}
