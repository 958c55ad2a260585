/*
 * Returns principals as rows. Exec creates a SessionProxy with this operation as its
 * ISessionListener and clears principals before the call. It calls Rename with the username input
 * when one is given, otherwise Sync. The xx callback records a PrincipalInfo for each principal
 * reported, and after the request Exec writes one row per recorded entry. The fields session and
 * currentContext are shared between Exec and the callbacks.
 */
using System;
using System.Text.RegularExpressions;
using RSSBus;

namespace SharePointConnector {
  class GetPrincipalsOperation : RSSBus.RSBOperation, ISessionListener {
    private SessionProxy session;

    private RSSBus.RSBContext currentContext;
    public void Exec(RSSBus.RSBContext context) {
      currentContext = context;
      session = new SessionProxy(this);
      SharePointConnectionBuilder.ConfigureConnection(context, session);
      if (StringUtil.q()){
        StringUtil.SU(context, null);
        session.Query("UsePlatformHTTPClient=true");
      }
      // Clearing here stops rows recorded by an earlier Exec on the same instance from being
      // written again.
      principals.Clear();
      try {
        if (!StringUtil.IsNullOrEmpty(context.GetInput("username"))) {
          session.Rename(context.GetInput("username"));
        } else {
          session.Sync();
        }
      }
      catch (ConnectionException ex) {
        SharePointConnectionBuilder.LogConnectionFailure(context, session, ex);
        SharePointConnectionBuilder.ThrowMappedError(context, ex);
      }
      SharePointConnectionBuilder.LogConnectionDetails(context, session);
      for (int u = 0 ; u < principals.mB() ; u++) {
        WritePrincipal((PrincipalInfo)principals.F(u));
      }
    }

    public string Info() {
      return "";
    }

    private void WritePrincipal(PrincipalInfo principal) {
      currentContext.SetOutput("defaultlogin", principal.DefaultLogin);
      currentContext.SetOutput("description", principal.Description);
      currentContext.SetOutput("id", principal.Id);
      currentContext.SetOutput("name", principal.Name);
      currentContext.SetOutput("ownerlogin", principal.OwnerLogin);
      // Only OwnerType 0 is reported as User; every other value, including the default -1, becomes
      // Group.
      if (principal.OwnerType == 0) {
        currentContext.SetOutput("ownertype", "User");
      } else {
        currentContext.SetOutput("ownertype", "Group");
      }
      currentContext.PushItem();
    }

    public void Qv(int index, string name) {
    }

    public void xd(byte[] data, string name, string type, string path, bool[] result) {
      try {
        result[0] = BlobUploader.c(currentContext, data, result[0]);
      } catch (System.Exception) {}
    }

    public void pf(string text) {
    }

    public void xx(string description, string id, string name, string type, string extra) {
      PrincipalInfo info = new PrincipalInfo();
      info.Description = description;
      info.Id = id;
      info.Name = name;
      // Default login, owner login and owner type come from the session's last recorded item, at
      // index item count minus one, not from the callback arguments.
      int last = session.GetItemCount() - 1;
      info.DefaultLogin = session.GetItemText((int) last);
      info.OwnerLogin = session.GetItemNote((int) last);
      info.OwnerType = session.GetItemFlag((int) last);
      principals.Add((object)info);
    }

    public void p(string name, bool flag, string id, string type, long size, string extra) {
    }

    public void d(string name, string login, bool isAdmin, bool isDomainGroup, string email, string extra, string notes, string sid) {
    }

    private ItemList principals = new ItemList();

  }
}
