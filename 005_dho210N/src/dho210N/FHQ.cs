using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class FHQ : ProxyIDataAccess {
    public class iJ { public string A;
    public string B;
    public string C;
    public iJ(string a,string b,string c){A=a;B=b;C=c;} }
    public FHQ(IDataConnection c, IDataAccess n) : base(c, n) {}
    public virtual wUz<FHQ.iJ> hc(string table){return null;}
    public dynamic V(params object[] a) { return null; }
  }
}
