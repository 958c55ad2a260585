/*
 * Lists the permission members of a SharePoint web or list. Exec validates objectType and
 * objectName, gives both to a channel proxy through SetPair, and then emits one output item per
 * MemberEntry in GeneratedColumn_List. xj is the only method here that appends entries, each built
 * from its arguments, so the output holds the members reported by xj calls made on this instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RSSBus;

namespace SharePointConnector
{
   internal class PermissionMembersOperation : RSBOperation, IChannelListener
   {
      public string Info()
      {
         string info = "";

         return info;
      }

      public void Exec(RSBContext context)
      {
         this.currentContext = context;
         object obj;
         PermissionMembersOperation.MemberEntry member;
         string objectName = context.GetInput("objectName");
         string objectType = context.GetInput("objectType");
         // objectType must be web or list, compared without regard to case, and objectName is then
         // required only for list. For example, objectType "Web" with no objectName passes, while
         // "LIST" with no objectName throws.
         Boolean valid = StringUtil.EqualsIgnoreCase("web", objectType) || StringUtil.EqualsIgnoreCase("list", objectType);
         if ((false == valid))
         {
            throw new SharePointFault("07007","SharePointException","An ObjectType value must be one of web/list.");
         }
         valid = (false == StringUtil.IsEmpty(objectName)) || (false == StringUtil.EqualsIgnoreCase("list", objectType));
         if ((false == valid))
         {
            throw MessageCatalog.CreateException("SharePointException", "An ObjectName must be specified when the ObjectType is list.", new object[0]);
         }
         this.proxy = new ChannelProxy(this);
         SharePointConnectionBuilder.ConfigureConnection(context, this.proxy);
         try
         {
            // Only ConnectionException from SetPair is logged and mapped; other exception types
            // propagate directly.
            this.proxy.SetPair(objectName, objectType);
         }
         catch (ConnectionException err)
         {
            SharePointConnectionBuilder.LogConnectionFailure(context, this.proxy, err);
            SharePointConnectionBuilder.ThrowMappedError(context, err);
         }
         SharePointConnectionBuilder.LogConnectionDetails(context, this.proxy);
         // The explicit enumerator with Dispose in finally does what a foreach loop would do.
         // Entries are cast to MemberEntry, so any other type in the list throws
         // InvalidCastException.
         IEnumerator enumerator = this.GeneratedColumn_List.GetEnumerator();
         try
         {
            while (enumerator.MoveNext())
            {
               obj = enumerator.Current;
               member = (PermissionMembersOperation.MemberEntry)obj;
               // The login name is published as MemberID, and the int and bool values are turned
               // into strings with Convert.ToString, such as "-1" or "True".
               context.SetOutput("MemberID", member.LoginName);
               context.SetOutput("Mask", Convert.ToString(member.Mask));
               context.SetOutput("MemberIsUser", Convert.ToString(member.IsUser));
               context.SetOutput("MemberGlobal", Convert.ToString(member.IsGlobal));
               context.SetOutput("RoleName", member.RoleName);
               context.PushItem();
            }
         }
         finally
         {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
               disposable.Dispose();
            }
         }
      }
      public void BH(int statusCode, string statusText)
      {
      }

      /// <summary>
      /// cancel[0] is passed to the upload and replaced by its result, acting as an in/out flag.
      /// </summary>
      public void xC(byte[] bytes, string contentType, string fileName, string location, Boolean[] cancel)
      {
         try
         {
            cancel[0] = BlobUploader.Upload(this.currentContext, bytes, cancel[0]);
         }
         catch (Exception e)
         {
         }
      }

      public void pp(string url)
      {

      }

      public void xj(string memberId, int mask, Boolean isUser, Boolean global, string roleName)
      {
         PermissionMembersOperation.MemberEntry member = new PermissionMembersOperation.MemberEntry();
         member.LoginName = memberId;
         member.Mask = mask;
         member.IsUser = isUser;
         member.IsGlobal = global;
         member.RoleName = roleName;
         this.GeneratedColumn_List.Add(member);
      }

      private RSBContext currentContext;

      private ItemList GeneratedColumn_List = new ItemList();
      private ChannelProxy proxy;

      internal sealed class MemberEntry
      {
         public string LoginName;
         public int Mask;
         public Boolean IsUser;
         public Boolean IsGlobal;
         public string RoleName;
      }
   }
}
