/*
 * Lists the role assignments of a SharePoint list, or of one of its items, through the REST
 * client. Exec builds the endpoint from listname and an optional itemid, sends a GET, and rethrows
 * any error the callback collector recorded. The collector is given this object, whose
 * ApplyAssignments writes one output item per call.
 */
using RSSBus;

namespace SharePointConnector
{
   // Conducts the REST call
   internal class RoleAssignmentsOperation : RSBOperation, IFieldMetadataSink
   {
      public void Exec(RSBContext context)
      {
         this.currentContext = context;
         CallbackCollector collector = new CallbackCollector(this, false);
         RestClient client = new RestClient(context, collector);
         client.Initialize();
         string str = context.GetInput("listname");
         string str2 = context.GetInput("itemid");
         string url;
         if (StringUtil.IsEmpty(str))
         {
            throw MessageCatalog.CreateException("SharePointException", "An list name must be specified.", new object[0]);
         }
         // itemid selects the scope: without it, the URL ends in
         // /lists/getbytitle('Docs')/roleassignments, and with itemid 5 it ends in
         // /lists/getbytitle('Docs')/items('5')/roleassignments, after the arguments pass through
         // EncodeArguments.
         if (StringUtil.IsEmpty(str2))
         {
            url = StringUtil.Format((client.GetWebUrl() + "/lists/getbytitle('{0}')/roleassignments"), client.EncodeArguments(new string[] { str }));
         }
         else
         {
            url = StringUtil.Format((client.GetWebUrl() + "/lists/getbytitle('{0}')/items('{1}')/roleassignments"), client.EncodeArguments(new string[] { str, str2 }));
         }
         client.Send(context, url, "GET", null);
         if ((null != collector.GetError()))
         {
            throw collector.GetError();
         }
      }

      public string Info()
      {
         string info = "";

         return info;
      }

      /// <summary>
      /// The member and roledefinitionbindings values are cast to FieldMetadata, and only their
      /// DeferredUri is published. An item is pushed even when no name matches.
      /// </summary>
      public void ApplyAssignments(FieldMetadata metadata)
      {
         for (int i = 0; (i < metadata.Names.Size()); i++)
         {
            string str = (string)(metadata.Names.Get(i));
            object obj = metadata.Values.Get(i);
            if (StringUtil.EqualsIgnoreCase("principalid", str))
            {
               this.currentContext.SetOutput("principalid", (string)obj);
            }
            else if (StringUtil.EqualsIgnoreCase("member", str))
            {
               this.currentContext.SetOutput("memberdeferred", ((FieldMetadata)obj).DeferredUri);
            }
            else if (StringUtil.EqualsIgnoreCase("roledefinitionbindings", str))
            {
               this.currentContext.SetOutput("roledefinitionbindingsdeferred", ((FieldMetadata)obj).DeferredUri);
            }
         }
         this.currentContext.PushItem();
      }

      private RSBContext currentContext;
   }
}
