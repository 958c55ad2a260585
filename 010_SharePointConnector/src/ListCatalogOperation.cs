/*
 * Lists the lists of a SharePoint site, filtered by a title wildcard and a list template. Exec
 * reads mask and listtype, configures a stream proxy with this object as its listener, and calls
 * Begin. H is the only method here that appends to GeneratedColumn_List: for each list that passes
 * both filters, it builds a ListInfo from its own arguments plus attributes read from the proxy
 * through Find. After Begin returns and connection details are logged, Exec writes one output item
 * per buffered ListInfo, which is a plain holder of output strings.
 */
using RSSBus;
using System;
namespace SharePointConnector
{
   internal class ListCatalogOperation : RSBOperation, IListCallback
   {
      public string Info()
      {
         return "";
      }
      public void Exec(RSBContext context)
      {
         currentContext = context;
         // mask defaults to "*" and listtype to "ALL", and a listtype of ALL skips the template
         // check in H entirely.
         this.mask = SharePointConnectionBuilder.GetInputOrDefault("mask", context, "*");
         this.listType = SharePointConnectionBuilder.GetInputOrDefault("listtype", context, "ALL");
         this.proxy = new StreamProxy(this);
         SharePointConnectionBuilder.ConfigureConnection(context, this.proxy);
         if (StringUtil.IsRestrictedPlatform())
         {
            StringUtil.PrepareServiceCall(context, null);
            this.proxy.Query("UsePlatformHTTPClient=true");
         }
         // The list is cleared before Begin so that rows from an earlier Exec on this instance are
         // not emitted again.
         this.GeneratedColumn_List.Clear();
         // IncludeHidden=true is added on every run, after any platform setting and before Begin.
         this.proxy.Query("IncludeHidden=true");
         try
         {
            this.proxy.Begin();
         }
         catch (ConnectionException err)
         {
            // Only ConnectionException is logged and mapped here; other exceptions from Begin
            // propagate as they are.
            SharePointConnectionBuilder.LogConnectionFailure(context, this.proxy, err);
            SharePointConnectionBuilder.ThrowMappedError(context, err);
         }

         SharePointConnectionBuilder.LogConnectionDetails(context, this.proxy);

         for (int i = 0; (i < this.GeneratedColumn_List.Size()); i++)
         {
            fillContext((ListInfo)(this.GeneratedColumn_List.Get(i)));
         }
      }

      public void Qu(int statusCode, string statusText)
      {
      }

      /// <summary>
      /// cancel[0] is passed to the upload and replaced by its result, so the one-element array is
      /// an in/out flag.
      /// </summary>
      public void xH(byte[] bytes, string contentType, string fileName, string location, bool[] cancel)
      {
         try
         {
            cancel[0] = BlobUploader.Upload(currentContext, bytes, cancel[0]);
         }
         catch (Exception e)
         {
         }
      }

      public void pN(string url)
      {

      }

      public void R(string title, string url, string statusText, bool defaultDocLib, string defaultDocLibUrl)
      {
      }

      public void v(string title, string url, string defaultViewUrl, string imageUrl, string itemCount)
      {
      }

      public void Z(string title, string link, string defaultViewUrl, string imageUrl, int weight)
      {
      }

      public void H(string id, int baseTemplate, int serverTemplate, string title, string description, string created, string modified, int itemCount, string features)
      {
         // The template name is looked up from baseTemplate as a decimal string, so 101 is passed
         // as "101"; a null lookup result fails any listtype other than ALL.
         string templateName = SharePointConnectionBuilder.GetListTemplateName(Convert.ToString(baseTemplate));
         // listType is compared with Equals, so the check is case-sensitive: a listtype of "all"
         // does not act as ALL and must instead equal the template name exactly.
         if (WildcardMatcher.IsMatch(title, this.mask) && ("ALL".Equals(this.listType) || (templateName != null && templateName.Equals(this.listType))))
         {
            // Arguments are positional against the 25-parameter ListInfo constructor. The third
            // fills ListUrl, so url, rss:link and defaultviewurl all carry the DefaultViewUrl
            // attribute. Many values come from proxy.Find rather than from H's parameters, so they
            // reflect the proxy's state when H runs. LastDeleted, modified and created pass
            // through NormalizeDateText.
            ListInfo row = new ListInfo(title,
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("Version")),
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("DefaultViewUrl")),
               description,
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("EmailAlias")),
               id,
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("ImageUrl")),
               Convert.ToString(itemCount),
               SharePointConnectionBuilder.NormalizeDateText(this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("LastDeleted"))),
               SharePointConnectionBuilder.NormalizeDateText(modified),
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("SendToLocation")),
               templateName,
               SharePointConnectionBuilder.NormalizeDateText(created),
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("AllowDeletion")),
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("AllowMultiResponses")),
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("Direction")),
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("EnableAssignedToEmail")),
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("EnableAttachments")),
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("EnableModeration")),
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("EnableVersioning")),
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("Hidden")),
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("MultipleDataList")),
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("Ordered")),
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("ShowUser")),
               this.proxy.Find(SharePointConnectionBuilder.AttributeXPath("DefaultViewUrl")));
            this.GeneratedColumn_List.Add(row);
         }
      }

      public void QR(string title, string url)
      {
      }

      public void dH(string id, string statusCode, string description, string payload)
      {
      }

      private void fillContext(ListInfo row)
      {

         // The null check guards list entries, though H itself only ever adds newly built rows.
         if ((row == null))
         {
            return;
         }
         currentContext.SetOutput("title", row.Title);
         currentContext.SetOutput("version", row.Version);
         currentContext.SetOutput("url", row.ListUrl);
         // The list URL is written twice, once as url and once as rss:link.
         currentContext.SetOutput("rss:link", row.ListUrl);
         currentContext.SetOutput("description", row.Description);
         currentContext.SetOutput("emailalias", row.EmailAlias);
         currentContext.SetOutput("id", row.Id);
         currentContext.SetOutput("imageurl", row.ImageUrl);
         currentContext.SetOutput("itemcount", row.ItemCount);
         currentContext.SetOutput("item_deleted", row.ItemDeleted);
         currentContext.SetOutput("item_modified", row.ItemModified);
         currentContext.SetOutput("sendtourl", row.SendToUrl);
         // basetemplate carries the name from GetListTemplateName, not the numeric template from
         // H.
         currentContext.SetOutput("basetemplate", row.BaseTemplate);
         currentContext.SetOutput("created", row.Created);
         currentContext.SetOutput("allowdeletion", row.AllowDeletion);
         currentContext.SetOutput("allowmultiresponses", row.AllowMultiResponses);
         currentContext.SetOutput("direction", row.Direction);
         currentContext.SetOutput("enableassignedtoemail", row.EnableAssignedToEmail);
         currentContext.SetOutput("enableattachments", row.EnableAttachments);
         currentContext.SetOutput("enablemoderation", row.EnableModeration);
         currentContext.SetOutput("enableversioning", row.EnableVersioning);
         currentContext.SetOutput("hidden", row.Hidden);
         currentContext.SetOutput("multipledatalist", row.MultipleDataList);
         currentContext.SetOutput("ordered", row.Ordered);
         currentContext.SetOutput("showuser", row.ShowUser);
         currentContext.SetOutput("defaultviewurl", row.DefaultViewUrl);
         // Title and description double as the pushed item's title and description arguments.
         currentContext.PushItem(row.Title, row.Description);

      }
      private StreamProxy proxy;
      private RSBContext currentContext;
      /// <summary>
      /// This is the wildcard pattern matched against each list title in H, and it is set from
      /// input before the proxy is created.
      /// </summary>
      private string mask;
      /// <summary>
      /// This holds a template name to filter on, or ALL to accept any template.
      /// </summary>
      private string listType;
      private ItemList GeneratedColumn_List = new ItemList();
   }

   /// <summary>
   /// Every field defaults to an empty string, so a ListInfo from the parameterless constructor
   /// writes empty outputs rather than nulls.
   /// </summary>
   internal sealed class ListInfo
   {
      public string Title = "";
      public string Version = "";
      public string ListUrl = "";
      public string Description = "";
      public string EmailAlias = "";
      public string Id = "";
      public string ImageUrl = "";
      public string ItemCount = "";
      public string ItemDeleted = "";
      public string ItemModified = "";
      public string SendToUrl = "";
      public string BaseTemplate = "";
      public string Created = "";
      public string AllowDeletion = "";
      public string AllowMultiResponses = "";
      public string Direction = "";
      public string EnableAssignedToEmail = "";
      public string EnableAttachments = "";
      public string EnableModeration = "";
      public string EnableVersioning = "";
      public string Hidden = "";
      public string MultipleDataList = "";
      public string Ordered = "";
      public string ShowUser = "";
      public string DefaultViewUrl = "";

      internal ListInfo()
      {
      }


      /// <summary>
      /// Parameter order must match the call in H exactly, because all 25 parameters are strings
      /// and a swapped pair would still compile.
      /// </summary>
      internal ListInfo(string title, string version, string listUrl, string description, string emailAlias, string id, string imageUrl, string itemCount, string itemDeleted, string itemModified, string sendToUrl, string baseTemplate, string created, string allowDeletion, string allowMultiResponses, string direction, string enableAssignedToEmail, string enableAttachments, string enableModeration, string enableVersioning, string hidden, string multipleDataList, string ordered, string showUser, string defaultViewUrl)
      {
         Title = title;
         Version = version;
         ListUrl = listUrl;
         Description = description;
         EmailAlias = emailAlias;
         Id = id;
         ImageUrl = imageUrl;
         ItemCount = itemCount;
         ItemDeleted = itemDeleted;
         ItemModified = itemModified;
         SendToUrl = sendToUrl;
         BaseTemplate = baseTemplate;
         Created = created;
         AllowDeletion = allowDeletion;
         AllowMultiResponses = allowMultiResponses;
         Direction = direction;
         EnableAssignedToEmail = enableAssignedToEmail;
         EnableAttachments = enableAttachments;
         EnableModeration = enableModeration;
         EnableVersioning = enableVersioning;
         Hidden = hidden;
         MultipleDataList = multipleDataList;
         Ordered = ordered;
         ShowUser = showUser;
         DefaultViewUrl = defaultViewUrl;
      }

   }
}
