using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class StringUtility {
    /// <summary>
    /// Every member returns null for any arguments; the results are dynamic, so callers' use of
    /// them binds only at run time.
    /// </summary>
    public static dynamic IsNullOrEmpty(params object[] a) { return null; }
    public static dynamic EqualsIC(params object[] a) { return null; }
    public static dynamic Split(params object[] a) { return null; }
    public static dynamic UrlDecode(params object[] a) { return null; }
    public static dynamic ToBool(params object[] a) { return null; }
    public static dynamic ToInt(params object[] a) { return null; }
    public static dynamic IfNullOrEmpty(params object[] a) { return null; }
    public static dynamic ToArray(params object[] a) { return null; }
    public static dynamic Replace(params object[] a) { return null; }
    public static dynamic SplitList(params object[] a) { return null; }
    public static dynamic ToSafePropertyName(params object[] a) { return null; }
    public static dynamic ToLong(params object[] a) { return null; }
    public static dynamic Format(params object[] a) { return null; }
  }
}
