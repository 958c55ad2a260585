/*
 * Lists the role definitions bound to a role assignment through a REST GET. The URL is either the
 * RoleDefinitionBindingsDeferred input as given, which can be the roledefinitionbindingsdeferred
 * output of RoleAssignmentsOperation, or one built from listname, principalId and an optional
 * itemid. ApplyAssignments writes one output item per call, and any error the callback collector
 * kept is rethrown after Send.
 */
using RSSBus;

namespace SharePointConnector
{
   // Conducts the REST call
   internal class RoleDefinitionBindingsOperation : RSBOperation, IFieldMetadataSink
   {
      public void Exec(RSBContext context)
      {
         this.currentContext = context;
         CallbackCollector collector = new CallbackCollector(this, false);
         RestClient client = new RestClient(context, collector);
         client.Initialize();
         string str = context.GetInput("RoleDefinitionBindingsDeferred");
         // listname and principalId are required only when no deferred URL is supplied, and they
         // are checked in that order; itemid stays optional.
         if (StringUtil.IsEmpty(str))
         {
            string str2 = context.GetInput("listname");
            string str3 = context.GetInput("itemid");
            string str4 = context.GetInput("principalId");
            if (StringUtil.IsEmpty(str2))
            {
               throw MessageCatalog.CreateException("SharePointException", "An list name must be specified.", new object[0]);
            }
            if (StringUtil.IsEmpty(str4))
            {
               throw MessageCatalog.CreateException("SharePointException", "An RoleAssignment principal id must be specified.", new object[0]);
            }
            if (StringUtil.IsEmpty(str3))
            {
               // The principal id is placed without quotes, unlike the list title and item id,
               // giving for example getbyprincipalid(7).
               str = StringUtil.Format((client.GetWebUrl() + "/lists/getbytitle('{0}')/roleassignments/getbyprincipalid({1})/RoleDefinitionBindings"), client.EncodeArguments(new string[] { str2, str4 }));
            }
            else
            {
               str = StringUtil.Format((client.GetWebUrl() + "/lists/getbytitle('{0}')/items('{1}')/roleassignments/getbyprincipalid({2})/RoleDefinitionBindings"), client.EncodeArguments(new string[] { str2, str3, str4 }));
            }
         }
         client.Send(context, str, "GET", null);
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

      public void ApplyAssignments(FieldMetadata metadata)
      {
         for (int i = 0; (i < metadata.Names.Size()); i++)
         {
            string str = (string)(metadata.Names.Get(i));
            object obj = metadata.Values.Get(i);
            // BasePermissions is a nested record whose High and Low values become PermissionHigh
            // and PermissionLow. Its other names are ignored, and its values are cast to string.
            if (StringUtil.EqualsIgnoreCase("BasePermissions", str))
            {
               FieldMetadata permissions = (FieldMetadata)obj;
               for (int j = 0; (j < permissions.Names.Size()); j++)
               {
                  string str2 = (string)(permissions.Names.Get(j));
                  string str3 = (string)(permissions.Values.Get(j));
                  if (StringUtil.EqualsIgnoreCase("High", str2))
                  {
                     this.currentContext.SetOutput("PermissionHigh", str3);
                  }
                  else if (StringUtil.EqualsIgnoreCase("Low", str2))
                  {
                     this.currentContext.SetOutput("PermissionLow", str3);
                  }
               }
            }
            else if (StringUtil.EqualsIgnoreCase("id", str))
            {
               this.currentContext.SetOutput("id", (string)obj);
            }
            else if (StringUtil.EqualsIgnoreCase("name", str))
            {
               this.currentContext.SetOutput("name", (string)obj);
            }
            else if (StringUtil.EqualsIgnoreCase("description", str))
            {
               this.currentContext.SetOutput("description", (string)obj);
            }
         }
         // The type output comes from the record's TypeName and is set even when no named field
         // matched; the item is pushed once per call.
         this.currentContext.SetOutput("type", metadata.TypeName);
         this.currentContext.PushItem();
      }

      private RSBContext currentContext;
   }
}
