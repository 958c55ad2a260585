using System;
using System.Collections.Generic;

namespace rds210v {
  /// <summary>
  /// Reads the "ado" catalogue into settings. GetSettings(category) returns the documented settings of that
  /// category (all of them for null), ordered by category order, then by order within it.
  /// </summary>
  internal static class AdoSettingsReader {
    public static CatalogueSetting[] GetSettings(string category) {
      string[] table = new AdoCatalogue().GetSettings();
      List<CatalogueSetting> settings = new List<CatalogueSetting>();
      for (int i = 0; i + 15 < table.Length; i += 16) {
        if (table[i + 8] != "true")
          continue;
        if (category != null && !category.Equals(table[i + 7], StringComparison.OrdinalIgnoreCase))
          continue;
        CatalogueSetting s = new CatalogueSetting();
        s.Name = table[i];
        s.Category = table[i + 7];
        // A setting without an order ("") is placed after the ordered ones.
        if (!int.TryParse(table[i + 10], out s.Order))
          s.Order = int.MaxValue;
        if (!int.TryParse(table[i + 11], out s.CategoryOrder))
          s.CategoryOrder = int.MaxValue;
        settings.Add(s);
      }
      settings.Sort((a, b) => a.CategoryOrder != b.CategoryOrder ? a.CategoryOrder.CompareTo(b.CategoryOrder) : a.Order.CompareTo(b.Order));
      return settings.ToArray();
    }
  }
}
