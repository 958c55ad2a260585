using System.Collections.Generic;
using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class HubSpotBase {
    /// <summary>
    /// Every method returns null whatever it is given; the results are dynamic, so their use is
    /// bound only at run time.
    /// </summary>
    public dynamic Initialize(params object[] a) { return null; }
    public dynamic SetWrappers(params object[] a) { return null; }
    public dynamic ValidateTable(params object[] a) { return null; }
    public dynamic GetWithEmptyIfNull(params object[] a) { return null; }
    public dynamic GetPropertyNamesFromCurrentResponse(params object[] a) { return null; }
    public dynamic GetWrappedStringForPicklist(params object[] a) { return null; }
    /// <summary>
    /// All these fields start as null.
    /// </summary>
    public dynamic start;
    public dynamic queryBuilder;
    public dynamic table;
    public dynamic url;
    public dynamic row;
    public dynamic statement;
    public dynamic sqlQuery;
    public dynamic connection;
    public dynamic tableInfo;
  }
}
