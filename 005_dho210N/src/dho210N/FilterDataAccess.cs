using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Written from its callers in this part.</summary>
  internal class FilterDataAccess : ProxyIDataAccess {
    public FilterDataAccess(IDataConnection c, IDataAccess n) : base(c, n) {}
  }
}
