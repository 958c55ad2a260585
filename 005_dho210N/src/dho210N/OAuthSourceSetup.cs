using System;
using EvdeFen.Sql;

namespace dho210N {
  /// <summary>
  /// OAuth setup of a source: its sign-in (t) and token (cir) addresses and the client id (j) and
  /// secret (cit) it falls back to when the connection names none; eQ fills them.
  /// </summary>
  internal class OAuthSourceSetup {
    public enum iH { None }

    public iH m;
    public string t;
    public string cir;
    public string j;
    public string cit;

    public virtual void eQ(HubSpotOperationContext c, IDataConnection conn, HubSpotScriptItem p){}
    public virtual void vf(){}
    public dynamic w(params object[] a) { return null; }
    public dynamic q(params object[] a) { return null; }
    public dynamic G(params object[] a) { return null; }
  }
}
