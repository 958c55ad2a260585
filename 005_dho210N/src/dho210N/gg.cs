using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Runtime.CompilerServices;
using EvdeFen.Script;
using EvdeFen.Sql;

namespace dho210N {
  /// <summary>
  /// The handlers' metadata and value helpers: the columns of a table, as the column handler
  /// (FzH) describes them through the connection, else as its table script lists them (X, p, w, S), the values of the statement's
  /// expressions (t, o) and the JSON form of a value (YA, C). The members still marked dynamic are
  /// compile-only (plain, no behaviour yet).
  /// </summary>
  internal class gg {
    /// <summary>The tables' columns already described on a connection, by table name.</summary>
    private static readonly ConditionalWeakTable<CC, Dictionary<string, TableColumns>> described = new ConditionalWeakTable<CC, Dictionary<string, TableColumns>>();

    /// <summary>
    /// The columns of a table: the column handler (FzH) runs for it on the connection and each
    /// row it pushes becomes a column (ColumnName, DataTypeName, IsReadOnly, IsKey, Description,
    /// the "other:*" values as extra information). A table is described once per connection.
    /// </summary>
    public static TableColumns X(CC connection, string table) {
      Dictionary<string, TableColumns> tables = described.GetOrCreateValue(connection);
      lock (tables) {
        TableColumns found;
        if (tables.TryGetValue(table, out found))
          return found;
      }
      List<ColumnInfo> columns = Columns(connection, table, new FzH());
      if (columns.Count == 0)
        columns.AddRange(ScriptColumns(connection, table));
      TableColumns result = new TableColumns(columns);
      lock (tables)
        tables[table] = result;
      return result;
    }

    /// <summary>
    /// The column handler runs for the table on the connection; one column per row it pushes (ColumnName, DataTypeName,
    /// IsReadOnly, IsKey, Description, "other:*").
    /// </summary>
    private static List<ColumnInfo> Columns(CC connection, string table, object handler) {
      HubSpotOperationContext context = new HubSpotOperationContext();
      context.SetObject("connection", connection);
      List<ScriptItem> rows = new List<ScriptItem>();
      context.SetSink(rows.Add);
      HubSpotScriptItem input = new HubSpotScriptItem();
      input.SetValue("tablename", table);
      context.Call(handler, input);
      List<ColumnInfo> columns = new List<ColumnInfo>();
      foreach (ScriptItem row in rows) {
        List<string> extras = new List<string>();
        foreach (string name in row.ListAttrs()) {
          if (name.StartsWith("other:", StringComparison.OrdinalIgnoreCase)) {
            extras.Add(name);
            extras.Add(row.GetAttr(name));
          }
        }
        int type = TypeOf(row.GetAttr("DataTypeName"));
        int size;
        int.TryParse(row.GetAttr("ColumnSize"), out size);
        columns.Add(new ColumnInfo(columns.Count, connection.GetCatalogName(), connection.GetSchemaName(), table, row.GetAttr("ColumnName"), type, type, size, 0, 0,
          false, false, false, true, row.GetAttr("IsReadOnly").fM(false), row.GetAttr("IsKey").fM(false), false, row.GetAttr("Description"), null, extras));
      }
      return columns;
    }

    /// <summary>
    /// The record of a table of the connection's CRM v3 tables (the v3 table lister's, with its
    /// endpoints and kind as extra information); throws when there is none.
    /// </summary>
    public static TableInfo L(IDataConnection connection, string catalog, string schema, string table, bool unused1, bool unused2) {
      CC source = (CC)connection;
      TableInfo found = source.D(source.GetCatalogName(), source.GetSchemaName(), null, false).b(table);
      if (found == null)
        throw HubSpotErrors.D("500", "The table {0} was not found.", table);
      return found;
    }

    /// <summary>
    /// The columns of a CRM v3 table, as the v3 column handler (HubSpotV3ListColumnsHandler) gives them: the shared columns, then the object's
    /// properties; a table the v3 tables do not hold is refused (L).
    /// </summary>
    public static TableColumns k(IDataConnection connection, string catalog, string schema, string table) {
      L(connection, catalog, schema, table, true, false);
      return new TableColumns(Columns((CC)connection, table, new HubSpotV3ListColumnsHandler()));
    }

    /// <summary>
    /// The columns of a table the column handler does not describe, from the info block of its
    /// table script (table.rsd in the Location folder, else beside the assembly): name, xs:type,
    /// key, readonly, desc and the "other:*" values as extra information. None when it has no script.
    /// </summary>
    private static List<ColumnInfo> ScriptColumns(CC connection, string table) {
      List<ColumnInfo> columns = new List<ColumnInfo>();
      string file = ScriptFile(connection, table);
      if (file == null)
        return columns;
      foreach (ScriptInfoField field in ScriptDocument.Parse(table, System.IO.File.ReadAllText(file)).Info.Attrs) {
        List<string> extras = new List<string>();
        foreach (string name in field.Names) {
          if (name.StartsWith("other:", StringComparison.OrdinalIgnoreCase)) {
            extras.Add(name);
            extras.Add(field.Get(name));
          }
        }
        int type = TypeOf(field.Get("xs:type"));
        columns.Add(new ColumnInfo(columns.Count, connection.GetCatalogName(), connection.GetSchemaName(), table, field.Name, type, type, 0, 0, 0,
          false, false, false, true, field.Get("readonly").fM(false), field.Get("key").fM(false), false, field.Description, null, extras));
      }
      return columns;
    }

    /// <summary>The table script of a table: table.rsd in the Location folder, else beside the assembly; null when there is none.</summary>
    internal static string ScriptFile(CC connection, string table) {
      if (string.IsNullOrEmpty(table) || table.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
        return null;
      string folder = connection.GetConnectionProperty("Location");
      if (!string.IsNullOrEmpty(folder)) {
        string local = System.IO.Path.Combine(Environment.ExpandEnvironmentVariables(folder), table + ".rsd");
        if (System.IO.File.Exists(local))
          return local;
      }
      string shipped = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(new Uri(typeof(gg).Assembly.CodeBase).LocalPath), table + ".rsd");
      return System.IO.File.Exists(shipped) ? shipped : null;
    }

    /// <summary>The columns of a table on the context's connection.</summary>
    public static TableColumns p(HubSpotOperationContext context, string table) {
      return X((CC)context.GetObject("connection"), table);
    }

    public static ColumnInfo[] w(HubSpotOperationContext context, string table) {
      return p(context, table).I();
    }

    public static ColumnInfo[] S(IDataConnection connection, string table) {
      return X((CC)connection, table).I();
    }

    /// <summary>The DbType of a column type name that FzH gives.</summary>
    private static int TypeOf(string name) {
      switch ((name ?? "").ToLowerInvariant()) {
        case "int": return (int)DbType.Int32;
        case "long": return (int)DbType.Int64;
        case "double": return (int)DbType.Double;
        case "decimal": return (int)DbType.Decimal;
        case "boolean": case "bool": return (int)DbType.Boolean;
        case "datetime": return (int)DbType.DateTime;
        case "date": return (int)DbType.Date;
        default: return (int)DbType.String;
      }
    }

    /// <summary>The table record of a table on the context's connection (for the CRM v3 schema, the v3 table lister's).</summary>
    public static TableInfo D(HubSpotOperationContext context, string table, bool unused) {
      CC connection = (CC)context.GetObject("connection");
      // The CRM v3 tables have their record of the v3 table lister (endpoints, kind, object type).
      if (string.Equals(connection.GetSchemaName(), "HubSpotV3", StringComparison.OrdinalIgnoreCase)) {
        TableInfo v3 = connection.D(connection.GetCatalogName(), connection.GetSchemaName(), null, false).b(table);
        if (v3 != null)
          return v3;
      }
      return new TableInfo(connection.GetCatalogName(), connection.GetSchemaName(), table);
    }

    /// <summary>The values of a list ("IN (a, b)") as text into the holder's list.</summary>
    public static ComparisonOperand D(SqlExpressionList list, ComparisonOperand value) {
      foreach (SqlExpression item in list.GetExprList()) {
        SqlValue evaluated = item.Evaluate();
        value.P.Add(evaluated == null || evaluated.IsNull() ? null : Convert.ToString(evaluated.GetOriginalValue(), CultureInfo.InvariantCulture));
      }
      return value;
    }

    /// <summary>
    /// Whether a listing call is for the connection's schema: true when the call names no schema
    /// ("schema" in its input) or names the connection's.
    /// </summary>
    public static bool Xv(HubSpotOperationContext context) {
      string wanted = context.GetInput("schema");
      CC connection = (CC)context.GetObject("connection");
      return string.IsNullOrEmpty(wanted) || string.Equals(wanted, connection.GetSchemaName(), StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>The column of that name in the table; null when it has none.</summary>
    public static ColumnInfo u(string name, TableColumns table) {
      return table == null ? null : table.I(name);
    }

    /// <summary>The value of an expression as text (null for NULL) into the given holder.</summary>
    public static ComparisonOperand t(SqlValueExpression expression, ComparisonOperand value) {
      SqlValue evaluated = expression == null ? null : expression.Evaluate();
      value.l = evaluated == null || evaluated.IsNull() ? null : Convert.ToString(evaluated.GetOriginalValue(), CultureInfo.InvariantCulture);
      return value;
    }

    /// <summary>
    /// Reads "column op value": the column's name (or its extra information of that name, when
    /// it has one) into column, the value into value. False when the sides are not a column and
    /// a value.
    /// </summary>
    public static bool o(SqlCriteria criteria, ComparisonOperand column, ComparisonOperand value, TableColumns table, ComparisonType op, string infoName) {
      SqlColumn left = criteria.GetLeft() as SqlColumn;
      SqlValueExpression right = criteria.GetRight() as SqlValueExpression;
      if (left == null || right == null)
        return false;
      column.l = left.GetColumnName();
      column.I = table == null ? null : table.I(column.l);
      if (column.I != null && !string.IsNullOrEmpty(column.I.GetExtraInfo(infoName)))
        column.l = column.I.GetExtraInfo(infoName);
      t(right, value);
      return true;
    }

    /// <summary>Whether an operator list ("=, !=, >, <, >=, <=") holds the comparison.</summary>
    public static bool Yh(string operators, ComparisonType op) {
      string symbol;
      switch (op) {
        case ComparisonType.EQUAL: symbol = "="; break;
        case ComparisonType.NOT_EQUAL: symbol = "!="; break;
        case ComparisonType.BIGGER: symbol = ">"; break;
        case ComparisonType.SMALLER: symbol = "<"; break;
        case ComparisonType.BIGGER_EQUAL: symbol = ">="; break;
        case ComparisonType.SMALLER_EQUAL: symbol = "<="; break;
        default: return false;
      }
      foreach (string listed in (operators ?? "").Split(','))
        if (listed.Trim() == symbol)
          return true;
      return false;
    }

    /// <summary>
    /// The address templates ("/objects/contacts/{Id}") with each "{name}" replaced by the value
    /// of that name (or of that column), escaped for an address; the templates are joined with ",".
    /// </summary>
    public static string q(JavaStyleList<ay> values, string[] templates, bool unused1, bool unused2) {
      List<string> filled = new List<string>();
      foreach (string template in templates) {
        string text = template ?? "";
        foreach (ay value in values) {
          foreach (string name in new[] { value.v, value.ColumnName }) {
            if (string.IsNullOrEmpty(name))
              continue;
            int at = text.IndexOf("{" + name + "}", StringComparison.OrdinalIgnoreCase);
            if (at >= 0)
              text = text.Substring(0, at) + Uri.EscapeDataString(value.Value ?? "") + text.Substring(at + name.Length + 2);
          }
        }
        filled.Add(text);
      }
      return string.Join(",", filled);
    }

    /// <summary>How a value of that type name is written in JSON: quoted (string kinds) or as it is.</summary>
    public static int YA(string typeName, int defaultKind) {
      switch ((typeName ?? "").ToLowerInvariant()) {
        case "string": case "datetime": case "date": case "time":
          return JsonValueKinds<FO>.T;
        case "aggregate":
          return defaultKind;
        default:
          return JsonValueKinds<FO>.m;
      }
    }

    /// <summary>A value in the form its data type is sent in: booleans as true/false, others as they are.</summary>
    public static string C(string value, int dataType, string mode) {
      if (dataType == (int)DbType.Boolean)
        return value.fM(false) || value == "1" ? "true" : "false";
      return value;
    }

    public static dynamic I(params object[] a) { return null; }
    public static dynamic g(params object[] a) { return null; }
    public static dynamic X(params object[] a) { return null; }
    public static dynamic M(params object[] a) { return null; }
    public static dynamic O(params object[] a) { return null; }
    public static dynamic XP(params object[] a) { return null; }
    public static dynamic YJ(params object[] a) { return null; }
    public static dynamic Y(params object[] a) { return null; }
  }
}
