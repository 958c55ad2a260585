/*
 * Lists the views of one SharePoint list, or a single view when viewid is given, using
 * ConnectionWrapper both as the connection and as the record held per view. Without viewid,
 * SaveChanges is called, and xW, the only callback that adds rows, builds a wrapper per call and
 * appends it to GeneratedColumn_List. With viewid, the proxy itself is loaded and added as the
 * single row. Rows are then sorted by name and written out as one item per view.
 */
using System;
using System.Collections.Generic;
using RSSBus;

namespace SharePointConnector
{
   internal class ListViewsOperation : RSBOperation, IViewCallback
   {
      public void Exec(RSBContext context)
      {
         this.currentContext = context;
         this.list = context.GetInput("list");
         string str = context.GetInput("viewid");
         // The list input is required before any connection is configured, and its error uses code
         // 07007.
         if (StringUtil.IsEmpty(this.list))
         {
			throw new SharePointFault("07007","SharePointException",MessageCatalog.FormatMessage("The List must be specified to return Views.", new object[0]));
         }
         this.proxy = new ConnectionWrapper(this);
         SharePointConnectionBuilder.ConfigureConnection(context, this.proxy);
         if (StringUtil.IsRestrictedPlatform())
         {
            StringUtil.PrepareServiceCall(context, null);
            this.proxy.Translate("UsePlatformHTTPClient=true");
         }
         try
         {
            // The proxy gets the list input through SetUrl, and xW passes the same list value to
            // SetUrl on each view it builds.
            this.proxy.SetUrl(this.list);
            // A non-empty viewid takes precedence: SetPassword receives it, RollbackTransaction
            // runs, and the proxy object itself becomes the only row.
            if ((false == StringUtil.IsEmpty(str)))
            {
               this.proxy.SetPassword(str);
               this.proxy.RollbackTransaction();
               this.GeneratedColumn_List.Add(this.proxy);
            }
            else if ((false == StringUtil.IsEmpty(this.list)))
            {
               this.proxy.SaveChanges();
            }
            SharePointConnectionBuilder.LogConnectionDetails(context, this.proxy);
            this.GeneratedColumn_List = SortByName(this.GeneratedColumn_List);

            for (int i = 0; (i < this.GeneratedColumn_List.Size()); i++)
            {
               ConnectionWrapper view = (ConnectionWrapper)(this.GeneratedColumn_List.ItemAt(i));
               context.SetOutput("viewid", view.GetConnectionString());
               context.SetOutput("name", view.GetUserAgent());
               context.SetOutput("list", view.GetSelection());
               context.SetOutput("fields", view.GetServerName());
               // IsReadOnly is rendered by Convert.ToString as "True" or "False".
               context.SetOutput("isdefault", Convert.ToString(view.IsReadOnly()));
               context.SetOutput("query", view.GetAuthScheme());
               context.SetOutput("type", view.GetCulture());
               context.PushItem();
            }
         }
         catch (Exception err)
         {
            SharePointConnectionBuilder.LogConnectionFailure(context, this.proxy, err);
            SharePointConnectionBuilder.ThrowMappedError(context, err);
         }
      }

      public string Info()
      {
         string info = "";

         return info;
      }


      /// <summary>
      /// Performs an insertion sort on the lowercased value of GetUserAgent, which is the value
      /// published as name. A view goes in before the first sorted entry that compares strictly
      /// greater, so equal names keep their input order. For example, "b", "A", "a" gives [b], then
      /// [A, b], then [A, a, b].
      /// </summary>
      private ItemList SortByName(ItemList vtempFields)
      {
         ItemList sorted = new ItemList();
         for (int i = 0; (i < vtempFields.Size()); i++)
         {
            ConnectionWrapper view = ((ConnectionWrapper)(vtempFields.ItemAt(i)));
            Boolean inserted = false;
            for (int j = 0; (j < sorted.Size()); j++)
            {
               ConnectionWrapper other = ((ConnectionWrapper)(sorted.ItemAt(j)));
               if ((view.GetUserAgent().ToLower().CompareTo(other.GetUserAgent().ToLower()) < 0))
               {
                  sorted.Insert(view, j);
                  inserted = true;
                  break;
               }
            }
            if ((false == inserted))
            {
               sorted.Add(view);
            }
         }
         return sorted;
      }

      public void QZ(int statusCode, string statusText)
      {
      }

      public void xA(byte[] bytes, string contentType, string fileName, string location, Boolean[] cancel)
      {
         try
         {
            cancel[0] = BlobUploader.Upload(this.currentContext, bytes, cancel[0]);
         }
         catch (Exception e)
         {
         }
      }

      public void pm(string url)
      {

      }

      public void xW(string Id, string Title, string Url, string BaseTemplateID, Boolean IsDefaultView)
      {
         ConnectionWrapper view = new ConnectionWrapper();
         view.SetPassword(Id);
         view.SetProxyServer(Title);
         view.SetEncoding(Url);
         view.SetAutoCommit(IsDefaultView);
         view.SetUrl(this.list);
         this.GeneratedColumn_List.Add(view);
      }

      private RSBContext currentContext;

      private ConnectionWrapper proxy;
      private ItemList GeneratedColumn_List = new ItemList();
      private string list = "";
   }
}
