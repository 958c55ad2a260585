using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Java string helpers.</summary>
  internal static class JavaStrings {
    /// <summary>Names compared as the handlers write them against the columns' internal or display names ("Email" finds the property email).</summary>
    public static bool EqualsIgnoreCase(string a, string b){ return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
    public static string Substring(string s, int start, int end){ return s.Substring(start, end - start); }
    public static string Substring(string s, int start){ return s.Substring(start); }
  }
}
