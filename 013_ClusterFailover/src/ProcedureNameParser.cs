using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace Cluster.Failover {
  /// <summary>Reads a procedure's three-part name (catalog.schema.name) from the start of statement text.</summary>
  internal static class ProcedureNameParser {
    /// <summary>The catalog, schema and name; missing leading parts are null.</summary>
    public static string[] Parse(SqlTokenizer tokenizer) {
      List<string> parts = new List<string>();
      while (!tokenizer.EOF()) {
        SqlToken token = tokenizer.NextToken();
        if (token == null || string.IsNullOrEmpty(token.Value))
          break;
        parts.Add(token.Value.Trim('[', ']', '"', '`'));
        if (tokenizer.EOF())
          break;
        int position = tokenizer.CurrentPosition();
        SqlToken dot = tokenizer.NextToken();
        if (dot == null || dot.Value != ".") {
          tokenizer.Backtrack(position);
          break;
        }
      }
      if (parts.Count == 0 || parts.Count > 3)
        throw new DataAccessException("Core", "Cannot read a procedure name.");
      string[] name = new string[3];
      parts.CopyTo(0, name, 3 - parts.Count, parts.Count);
      return name;
    }
  }
}
