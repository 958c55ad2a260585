using EvdeFen.Sql;
using System;

namespace dho210N {
  /// <summary>Written from its callers in this part.</summary>
  internal class FQK {
    public virtual void ha(HubSpotOperationContext c){}
    public virtual void hd(HubSpotScriptItem s){}
    public virtual bool he(){return false;}
    public virtual bool hx(){return false;}
  }
}
