using System;
using System.IO;
using System.Security;
using System.Text;
using EvdeFen.Sql;

namespace dho210N {
  /// <summary>
  /// CreateSchema: writes a table script (.rsd) for TableName to FileName (or TableName.rsd in the
  /// Location folder): an attr line per column of the table as the connection lists it, then the
  /// GET/POST/MERGE/DELETE calls of the provider's operations. Outputs Result and FileName.
  /// </summary>
  internal class sd : IO {
    public void ez(HubSpotOperationContext context) {
      // The context must hold a CC under "connection". Any other object makes the cast throw.
      CC connection = (CC)context.GetObject("connection");
      string table = context.GetInput("TableName");
      if (ax.LZ(table))
        throw new VC("500", "The TableName attribute is required when creating a schema.");
      string file = context.GetInput("FileName");
      // The default path is TableName.rsd in Location, with environment variables expanded. With
      // no Location, the path is relative to the working directory.
      if (ax.LZ(file))
        file = Path.Combine(Environment.ExpandEnvironmentVariables(connection.GetConnectionProperty("Location") ?? ""), table + ".rsd");
      ColumnInfo[] columns = connection.GetColumns(connection.GetCatalogName(), connection.GetSchemaName(), table);
      // A table with no columns is refused rather than written as a script with no attr lines.
      if (columns.Length == 0)
        throw new VC("500", "The table " + table + " has no columns to write.");
      StringBuilder sb = new StringBuilder();
      sb.Append("<rsb:script xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\" xmlns:xs=\"http://www.melmetro.com/ns/rsbscript/2\" xmlns:other=\"http://apiscript.com/other?v1\">\n");
      // Names and descriptions go through SecurityElement.Escape so quotes, &, < and > in them
      // keep the attributes well-formed.
      sb.Append("  <rsb:info title=\"").Append(SecurityElement.Escape(table)).Append("\" description=\"").Append(SecurityElement.Escape(table)).Append(" as created by CreateSchema.\">\n");
      foreach (ColumnInfo column in columns) {
        sb.Append("    <attr name=\"").Append(SecurityElement.Escape(column.GetColumnName())).Append("\" xs:type=\"").Append(TypeName(column.GetDataType())).Append('"');
        if (column.GetIsKey())
          sb.Append(" key=\"true\"");
        if (!ax.LZ(column.GetDescription()))
          sb.Append(" desc=\"").Append(SecurityElement.Escape(column.GetDescription())).Append('"');
        sb.Append(" />\n");
      }
      sb.Append("  </rsb:info>\n");
      // Each pair holds the script method and the operation it calls, so the order here is the
      // order of the written scripts.
      foreach (string[] call in new[] { new[] { "GET", "SELECT" }, new[] { "POST", "INSERT" }, new[] { "MERGE", "UPDATE" }, new[] { "DELETE", "DELETE" } }) {
        sb.Append("  <rsb:script method=\"").Append(call[0]).Append("\">\n");
        sb.Append("    <rsb:call op=\"MELMETRO.HUBSPOTADOOPS.").Append(call[1]).Append("\" in=\"_input\">\n      <rsb:push />\n    </rsb:call>\n  </rsb:script>\n");
      }
      sb.Append("</rsb:script>\n");
      // The folder is created first because WriteAllText does not create directories. An existing
      // file is overwritten.
      string folder = Path.GetDirectoryName(Path.GetFullPath(file));
      Directory.CreateDirectory(folder);
      File.WriteAllText(file, sb.ToString());
      context.SetOutput("Result", "Success");
      context.SetOutput("FileName", file);
      context.PushItem();
    }

    /// <summary>The script type of a column's DbType.</summary>
    private static string TypeName(int dbType) {
      switch ((System.Data.DbType)dbType) {
        case System.Data.DbType.Boolean: return "bool";
        case System.Data.DbType.DateTime: return "datetime";
        case System.Data.DbType.Decimal: return "decimal";
        case System.Data.DbType.Int64: return "long";
        default: return "string";
      }
    }
  }
}
