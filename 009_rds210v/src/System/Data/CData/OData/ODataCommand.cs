using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using EvdeFen.Sql;
using rds210v;

namespace System.Data.CData.OData {
  /// <summary>
  /// A SQL statement or procedure call on an OData connection. SELECT, INSERT, UPDATE and DELETE
  /// run the SYS_DATA script (GET, POST, MERGE, DELETE) with the statement turned into query
  /// options; WHERE, ORDER BY, TOP/LIMIT and OFFSET go to the service as $filter, $orderby, $top
  /// and $skip. EXEC and CommandType.StoredProcedure run SYS_CALL.
  /// </summary>
  public class ODataCommand : DbCommand, ICloneable {
    private string commandText;
    private ODataConnection connection;
    private ODataTransaction transaction;
    private readonly ODataParameterCollection parameters = new ODataParameterCollection();
    private int commandTimeout = 60;

    public ODataCommand() : this("", null) {
    }

    public ODataCommand(string commandText) : this(commandText, null) {
    }

    public ODataCommand(string commandText, ODataConnection connection) {
      this.commandText = commandText ?? "";
      this.connection = connection;
    }

    public override string CommandText { get { return commandText; } set { commandText = value ?? ""; } }
    public override int CommandTimeout { get { return commandTimeout; } set { commandTimeout = value; } }
    public override CommandType CommandType { get; set; } = CommandType.Text;
    public override bool DesignTimeVisible { get; set; }
    public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.None;

    public new ODataConnection Connection {
      get { return connection; }
      set { connection = value; }
    }

    protected override DbConnection DbConnection {
      get { return connection; }
      set { connection = (ODataConnection)value; }
    }

    public new ODataParameterCollection Parameters {
      get { return parameters; }
    }

    protected override DbParameterCollection DbParameterCollection {
      get { return parameters; }
    }

    protected override DbTransaction DbTransaction {
      get { return transaction; }
      set { transaction = (ODataTransaction)value; }
    }

    public override void Cancel() {
    }

    public override void Prepare() {
    }

    protected override DbParameter CreateDbParameter() {
      return new ODataParameter();
    }

    public new ODataParameter CreateParameter() {
      return new ODataParameter();
    }

    /// <summary>
    /// Parameters are copied into new objects, so changing the clone's values leaves this command's
    /// alone. The transaction is not carried over.
    /// </summary>
    public object Clone() {
      ODataCommand c = new ODataCommand(commandText, connection);
      c.CommandType = CommandType;
      c.CommandTimeout = commandTimeout;
      foreach (ODataParameter p in parameters)
        c.parameters.Add(new ODataParameter(p.ParameterName, p.Value) { DbType = p.DbType, SourceColumn = p.SourceColumn, SourceVersion = p.SourceVersion, Direction = p.Direction });
      return c;
    }

    /// <summary>
    /// Every execution needs an open connection. The cast requires the connection's DataConnection
    /// to be this engine type.
    /// </summary>
    private ODataConnectionImplementation Engine() {
      if (connection == null)
        throw new InvalidOperationException("The command has no connection.");
      if (connection.State != ConnectionState.Open)
        throw new InvalidOperationException("The connection is not open.");
      return (ODataConnectionImplementation)connection.DataConnection;
    }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
      return ExecuteReader(behavior);
    }

    public new ODataDataReader ExecuteReader() {
      return ExecuteReader(CommandBehavior.Default);
    }

    public new ODataDataReader ExecuteReader(CommandBehavior behavior) {
      ODataConnectionImplementation engine = Engine();
      try {
        Statement st = Parse();
        ODataResultSet rs = Run(engine, st);
        ODataDataReader reader = new ODataDataReader(rs, st.Table, (int)behavior);
        reader.Connection = connection;
        return reader;
      }
      catch (DbException) {
        throw;
      }
      catch (Exception e) {
        throw CDataException.createException(e);
      }
    }

    public override int ExecuteNonQuery() {
      ODataConnectionImplementation engine = Engine();
      try {
        Statement st = Parse();
        ODataResultSet rs = Run(engine, st);
        // Only the affected count is returned. For a SELECT the script result is built with -1
        // rows affected.
        rs.Close();
        return rs.GetRowsAffected();
      }
      catch (DbException) {
        throw;
      }
      catch (Exception e) {
        throw CDataException.createException(e);
      }
    }

    public override object ExecuteScalar() {
      using (ODataDataReader r = ExecuteReader()) {
        // Returns null when there is no row or no column. Disposing the reader ends a streamed GET
        // either way.
        return r.Read() && r.FieldCount > 0 ? r.GetValue(0) : null;
      }
    }

    /// <summary>Sends the commands (INSERT, UPDATE or DELETE by key) as one $batch request.</summary>
    internal int executeBatch(IList<ODataCommand> commands) {
      ODataConnectionImplementation engine = Engine();
      List<KeyValuePair<string, ValueMap<string, object>>> changes = new List<KeyValuePair<string, ValueMap<string, object>>>();
      foreach (ODataCommand c in commands) {
        Statement st = c.Parse();
        ODataModel.EntitySet set = engine.Model.FindSet(st.Table);
        if (set == null)
          throw new Pq("rsb:NoTable", "No table named " + st.Table + ".");
        ValueMap<string, object> input = new ValueMap<string, object>(StringComparer.OrdinalIgnoreCase);
        input.o("Table", set.Name);
        if (st.Kind == "INSERT") {
          input.o("Values", st.Values);
          changes.Add(new KeyValuePair<string, ValueMap<string, object>>("POST", input));
          continue;
        }
        Dictionary<string, object> keys = KeysOf(set, st.Where);
        if (keys == null)
          throw new Pq("rsb:Batch", "Batched " + st.Kind + " statements must select one row by its key.");
        input.o("Keys", keys);
        if (st.Kind == "UPDATE") {
          input.o("Values", st.Values);
          changes.Add(new KeyValuePair<string, ValueMap<string, object>>("MERGE", input));
        }
        else
          changes.Add(new KeyValuePair<string, ValueMap<string, object>>("DELETE", input));
      }
      // The status array has one entry per change, and a failed change throws, so this is always
      // commands.Count.
      return engine.executeBatch(changes).Length;
    }

    // ---- running -----------------------------------------------------------------------------

    private ODataResultSet Run(ODataConnectionImplementation engine, Statement st) {
      // Procedures skip the table lookup; Table holds the procedure name here.
      if (st.Kind == "EXEC") {
        ValueMap<string, object> call = new ValueMap<string, object>(StringComparer.OrdinalIgnoreCase);
        call.o("Procedure", st.Table);
        call.o("Parameters", st.Values);
        return engine.executeScript("SYS_CALL.RSD", null, call);
      }
      ODataModel.EntitySet set = engine.Model.FindSet(st.Table);
      if (set == null)
        throw new Pq("rsb:NoTable", "No table named " + st.Table + ".");
      ValueMap<string, object> input = new ValueMap<string, object>(StringComparer.OrdinalIgnoreCase);
      input.o("Table", set.Name);
      switch (st.Kind) {
        case "SELECT":
          if (st.Count)
            input.o("Count", true);
          if (st.Columns != null)
            input.o("Select", st.Columns.ToArray());
          if (st.Where != null)
            input.o("Filter", Filter(set, st.Where));
          if (st.OrderBy.Count > 0)
            input.o("OrderBy", string.Join(",", st.OrderBy.Select(o => Column(set, o.Key) + (o.Value ? " desc" : ""))));
          // Top -1 means no limit. TOP 0 is still sent as Top 0.
          if (st.Top >= 0)
            input.o("Top", st.Top);
          if (st.Skip > 0)
            input.o("Skip", st.Skip);
          return engine.executeScript("SYS_DATA.RSD", "GET", input);
        case "INSERT":
          input.o("Values", st.Values);
          return engine.executeScript("SYS_DATA.RSD", "POST", input);
        default:
          // UPDATE and DELETE send one request per target row. A failing request throws out of the
          // loop, and the rows before it have already been sent.
          List<Dictionary<string, object>> targets = Targets(engine, set, st.Where);
          foreach (Dictionary<string, object> keys in targets) {
            ValueMap<string, object> change = new ValueMap<string, object>(StringComparer.OrdinalIgnoreCase);
            change.o("Table", set.Name);
            change.o("Keys", keys);
            if (st.Kind == "UPDATE")
              change.o("Values", st.Values);
            engine.executeScript("SYS_DATA.RSD", st.Kind == "UPDATE" ? "MERGE" : "DELETE", change);
          }
          return ODataResultSet.Affected(targets.Count);
      }
    }

    /// <summary>
    /// The keys of the rows an UPDATE or DELETE touches: taken from the WHERE clause when it names
    /// every key column with =, else read from the service with the WHERE clause as $filter.
    /// </summary>
    private List<Dictionary<string, object>> Targets(ODataConnectionImplementation engine, ODataModel.EntitySet set, Node where) {
      // A WHERE that gives the whole key by = needs no read from the service.
      Dictionary<string, object> direct = KeysOf(set, where);
      if (direct != null)
        return new List<Dictionary<string, object>> { direct };
      // Only key columns are read, in keyNames order, so GetValue(i) lines up with keyNames[i].
      List<string> keyNames = set.Keys.Select(k => k.Name).ToList();
      ValueMap<string, object> input = new ValueMap<string, object>(StringComparer.OrdinalIgnoreCase);
      input.o("Table", set.Name);
      input.o("Select", keyNames.ToArray());
      // With no WHERE, every row the search returns is a target.
      if (where != null)
        input.o("Filter", Filter(set, where));
      ODataResultSet rs = engine.executeScript("SYS_DATA.RSD", "GET", input);
      List<Dictionary<string, object>> targets = new List<Dictionary<string, object>>();
      while (rs.Next()) {
        Dictionary<string, object> keys = new Dictionary<string, object>();
        for (int i = 0; i < keyNames.Count; i++)
          keys[keyNames[i]] = rs.GetValue(i);
        targets.Add(keys);
      }
      return targets;
    }

    /// <summary>
    /// Returns the key only when the WHERE is an AND of = comparisons naming every key column and
    /// nothing else. Example: with key Id, "Id = 5 AND Name = 'x'" gives null, because found has 2
    /// entries and keys has 1.
    /// </summary>
    private static Dictionary<string, object> KeysOf(ODataModel.EntitySet set, Node where) {
      Dictionary<string, object> found = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
      // OR, NOT, ranges and constant nodes make CollectEqualities fail, so those WHERE clauses go
      // through a read. An "= null" has already become IS NULL, so a null key value never matches.
      if (where == null || !CollectEqualities(where, found))
        return null;
      Dictionary<string, object> keys = new Dictionary<string, object>();
      foreach (ODataModel.Property k in set.Keys) {
        object v;
        if (!found.TryGetValue(k.Name, out v))
          return null;
        keys[k.Name] = v;
      }
      // A set without key columns never yields a key.
      return keys.Count == found.Count && keys.Count > 0 ? keys : null;
    }

    private static bool CollectEqualities(Node n, Dictionary<string, object> found) {
      if (n.Op == "AND")
        return CollectEqualities(n.Left, found) && CollectEqualities(n.Right, found);
      if (n.Op == "=") {
        // A column named twice keeps its last value.
        found[n.Column] = n.Value;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns the model's spelling of the column, which is the name sent to the service.
    /// </summary>
    private static string Column(ODataModel.EntitySet set, string name) {
      ODataModel.Property p = set.Find(name);
      if (p == null)
        throw new Pq("rsb:NoColumn", "No column named " + name + " in " + set.Name + ".");
      return p.Name;
    }

    /// <summary>The WHERE tree as an OData $filter expression.</summary>
    internal static string Filter(ODataModel.EntitySet set, Node n) {
      switch (n.Op) {
        case "AND":
        case "OR":
          return "(" + Filter(set, n.Left) + " " + n.Op.ToLowerInvariant() + " " + Filter(set, n.Right) + ")";
        case "NOT":
          return "not (" + Filter(set, n.Left) + ")";
        // CONST has no column, so it is handled before the column lookup.
        case "CONST":
          return true.Equals(n.Value) ? "true" : "false";
      }
      string col = Column(set, n.Column);
      // The name has already been checked by Column, so Find succeeds here. It is called again
      // only for the property's type.
      string edm = set.Find(col).EdmType;
      switch (n.Op) {
        case "=": return col + " eq " + ODataConnectionImplementation.Literal(n.Value, edm);
        case "<>": return col + " ne " + ODataConnectionImplementation.Literal(n.Value, edm);
        case "<": return col + " lt " + ODataConnectionImplementation.Literal(n.Value, edm);
        case "<=": return col + " le " + ODataConnectionImplementation.Literal(n.Value, edm);
        case ">": return col + " gt " + ODataConnectionImplementation.Literal(n.Value, edm);
        case ">=": return col + " ge " + ODataConnectionImplementation.Literal(n.Value, edm);
        case "IS NULL": return col + " eq null";
        case "IS NOT NULL": return col + " ne null";
        // NOT IN arrives as NOT over this node. Example: NOT IN (1, 2) gives "not ((C eq 1 or C eq
        // 2))".
        case "IN": return "(" + string.Join(" or ", n.Values.Select(v => col + " eq " + ODataConnectionImplementation.Literal(v, edm))) + ")";
        case "LIKE": {
          string pattern = Convert.ToString(n.Value, CultureInfo.InvariantCulture) ?? "";
          // A trailing % means starts-with and a leading % means ends-with. 'ab%' gives
          // startswith, '%ab%' gives contains, and a pattern with no % gives eq.
          bool starts = pattern.EndsWith("%"), ends = pattern.StartsWith("%");
          string core = pattern.Trim('%');
          // An inner % or any _ cannot be written with these functions, so the pattern is refused
          // rather than matched literally.
          if (core.Contains("%") || core.Contains("_"))
            throw new Pq("rsb:Like", "Only LIKE patterns with % at the start or end are supported.");
          // The pattern is always quoted as text, whatever the column type.
          string lit = ODataConnectionImplementation.Literal(core, "Edm.String");
          if (starts && ends)
            return "contains(" + col + "," + lit + ")";
          if (starts)
            return "startswith(" + col + "," + lit + ")";
          if (ends)
            return "endswith(" + col + "," + lit + ")";
          return col + " eq " + lit;
        }
      }
      throw new Pq("rsb:Operator", "Unsupported operator " + n.Op + ".");
    }

    // ---- parsing -----------------------------------------------------------------------------

    internal class Node {
      public string Op;
      public Node Left, Right;
      public string Column;
      public object Value;
      public List<object> Values;
    }

    /// <summary>
    /// Top -1 means no limit, and null Columns means every column. Values holds INSERT or UPDATE
    /// columns or EXEC parameters, by name ignoring case.
    /// </summary>
    internal class Statement {
      public string Kind;
      public string Table;
      public List<string> Columns;
      public bool Count;
      public Node Where;
      public List<KeyValuePair<string, bool>> OrderBy = new List<KeyValuePair<string, bool>>();
      public int Top = -1;
      public int Skip;
      public Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The command as a statement: the procedure and its parameters for CommandType
    /// StoredProcedure, else the SQL text read by the engine's SqlParser, with parameter values
    /// bound from Parameters.
    /// </summary>
    internal Statement Parse() {
      Statement st = new Statement();
      if (CommandType == CommandType.StoredProcedure) {
        st.Kind = "EXEC";
        st.Table = commandText.Trim();
        foreach (ODataParameter p in parameters)
          st.Values[p.ParameterName.TrimStart('@')] = p.Value is DBNull ? null : p.Value;
        return st;
      }
      SqlStatement stmt;
      try {
        stmt = new SqlParser(commandText).GetStatement();
      }
      catch (Exception e) {
        // Any parser failure is reported as one syntax error carrying the parser's message.
        throw new Pq("rsb:Syntax", e.Message);
      }
      SqlQueryStatement query = stmt as SqlQueryStatement;
      if (query != null) {
        st.Kind = "SELECT";
        // A join or a read of several tables cannot map to one entity set.
        if (query.GetTables().Size() != 1 || query.IsJoinQuery())
          throw new Pq("rsb:Syntax", "Queries must read one table.");
        st.Table = query.GetTables().Get(0).GetName();
        foreach (SqlColumn c in query.GetColumns()) {
          SqlFormulaColumn formula = c as SqlFormulaColumn;
          // * clears the list, and a plain column after it starts a new one, so "SELECT *, Name"
          // reads only Name.
          if (c is SqlWildcardColumn)
            st.Columns = null;
          else if (formula != null && formula.IsAggregate() && StringExtensions.equalsIgnoreCase(formula.GetColumnName(), "COUNT"))
            st.Count = true;
          else if (c is SqlGeneralColumn && c.GetValueExpr() == null) {
            if (st.Columns == null)
              st.Columns = new List<string>();
            st.Columns.Add(c.GetColumnName());
          }
          else
            throw new Pq("rsb:Syntax", "Only plain columns, * and COUNT(*) can be selected.");
        }
        st.Where = Condition(query.GetCriteria());
        foreach (SqlOrderSpec o in query.GetOrderBy()) {
          SqlColumn col = o.GetExpr() as SqlColumn;
          if (col == null)
            throw new Pq("rsb:Syntax", "ORDER BY takes column names.");
          // The flag is true for DESC; Run turns it into the " desc" suffix.
          st.OrderBy.Add(new KeyValuePair<string, bool>(col.GetColumnName(), o.GetOrder() == SortOrder.Desc));
        }
        // LIMIT and OFFSET must be literals or parameters that convert to int; anything else
        // throws.
        if (query.GetLimitExpr() != null)
          st.Top = Convert.ToInt32(Value(query.GetLimitExpr()), CultureInfo.InvariantCulture);
        if (query.GetOffsetExpr() != null)
          st.Skip = Convert.ToInt32(Value(query.GetOffsetExpr()), CultureInfo.InvariantCulture);
        return st;
      }
      st.Table = stmt.GetTableName();
      if (stmt is SqlInsertStatement) {
        SqlInsertStatement insert = (SqlInsertStatement)stmt;
        st.Kind = "INSERT";
        // Only one row per statement, because each INSERT becomes one POST.
        if (insert.GetValues() == null || insert.GetValues().Size() != 1)
          throw new Pq("rsb:Syntax", "INSERT takes one row of VALUES.");
        SqlExpression[] row = insert.GetValues().Get(0);
        // Columns and values must pair one to one.
        if (row.Length != insert.GetColumns().Size())
          throw new Pq("rsb:Syntax", "INSERT has " + insert.GetColumns().Size() + " columns and " + row.Length + " values.");
        for (int i = 0; i < row.Length; i++)
          st.Values[insert.GetColumns().Get(i).GetColumnName()] = Value(row[i]);
      }
      else if (stmt is SqlUpdateStatement) {
        st.Kind = "UPDATE";
        foreach (SqlColumn c in stmt.GetColumns())
          st.Values[c.GetColumnName()] = Value(c.GetValueExpr());
        st.Where = Condition(stmt.GetCriteria());
      }
      else if (stmt is SqlDeleteStatement) {
        st.Kind = "DELETE";
        st.Where = Condition(stmt.GetCriteria());
      }
      else if (stmt is SqlExecStatement) {
        SqlExecStatement exec = (SqlExecStatement)stmt;
        st.Kind = "EXEC";
        st.Table = exec.GetProcedureName();
        foreach (SqlColumn c in exec.GetColumns())
          st.Values[c.GetColumnName().TrimStart('@')] = Value(c.GetValueExpr());
      }
      else
        throw new Pq("rsb:Syntax", "Unsupported statement: " + commandText);
      return st;
    }

    /// <summary>A literal's value, or the value of the named parameter (DBNull as null).</summary>
    private object Value(SqlExpression e) {
      SqlValueExpression v = e as SqlValueExpression;
      if (v == null)
        throw new Pq("rsb:Syntax", "Only literal values and parameters are supported here.");
      if (v.IsParameter()) {
        // A parameter referenced in the SQL but missing from Parameters is an error. A parameter
        // given but never referenced is ignored.
        int i = parameters.IndexOf(v.GetParameterName());
        if (i < 0)
          throw new Pq("rsb:Parameter", "No value given for parameter " + v.GetParameterName() + ".");
        object p = parameters[i].Value;
        return p is DBNull ? null : p;
      }
      SqlValue value = v.GetValue();
      // A SQL NULL literal becomes null.
      return value == null || value.IsNull() ? null : value.GetOriginalValue();
    }

    private Node Condition(SqlConditionNode n) {
      if (n == null)
        return null;
      SqlCondition logic = n as SqlCondition;
      if (logic != null)
        return new Node { Op = logic.GetLogicOp() == SqlLogicalOperator.Or ? "OR" : "AND", Left = Condition(logic.GetLeft()), Right = Condition(logic.GetRight()) };
      SqlConditionNot not = n as SqlConditionNot;
      if (not != null)
        return new Node { Op = "NOT", Left = Condition(not.GetCondition()) };
      SqlCriteria c = n as SqlCriteria;
      if (c != null && c.GetLeft() is SqlValueExpression && c.GetOperator() == ComparisonType.EQUAL) {
        // A comparison of two values (a command builder's "@p = 1" null check) is a constant.
        object a = Value(c.GetLeft()), b = Value(c.GetRight());
        // Values are compared by invariant text, so 1 and '1' are equal. Unlike SQL, two nulls are
        // equal, and null against a value is false.
        return new Node { Op = "CONST", Value = a == null ? b == null : b != null && Convert.ToString(a, CultureInfo.InvariantCulture) == Convert.ToString(b, CultureInfo.InvariantCulture) };
      }
      SqlColumn column = c == null ? null : c.GetLeft() as SqlColumn;
      // A column carrying a value expression is computed, not a plain name, so it cannot be
      // filtered on.
      if (column == null || column.GetValueExpr() != null)
        throw new Pq("rsb:Syntax", "Conditions compare a column with values.");
      Node node = new Node { Column = column.GetColumnName() };
      switch (c.GetOperator()) {
        case ComparisonType.EQUAL: node.Op = "="; break;
        case ComparisonType.NOT_EQUAL: node.Op = "<>"; break;
        case ComparisonType.BIGGER: node.Op = ">"; break;
        case ComparisonType.BIGGER_EQUAL: node.Op = ">="; break;
        case ComparisonType.SMALLER: node.Op = "<"; break;
        case ComparisonType.SMALLER_EQUAL: node.Op = "<="; break;
        // IS and IS NOT take no right-hand value; returning here skips reading one.
        case ComparisonType.IS: node.Op = "IS NULL"; return node;
        case ComparisonType.IS_NOT: node.Op = "IS NOT NULL"; return node;
        case ComparisonType.LIKE: node.Op = "LIKE"; break;
        case ComparisonType.IN:
        case ComparisonType.NOT_IN: {
          SqlExpressionList list = c.GetRight() as SqlExpressionList;
          if (list == null)
            throw new Pq("rsb:Syntax", "IN takes a list of values.");
          node.Op = "IN";
          node.Values = list.GetExprList().Select(Value).ToList();
          return c.GetOperator() == ComparisonType.NOT_IN ? new Node { Op = "NOT", Left = node } : node;
        }
        case ComparisonType.CUSTOM: {
          // Custom operators are matched by their text. "BETWEEN a AND b" becomes ">= a AND <= b",
          // with both bounds inclusive, and a leading "NOT " wraps the result in NOT.
          string op = (c.GetCustomOp() ?? "").ToUpperInvariant();
          bool negated = op.StartsWith("NOT ");
          Node inner;
          if (op.EndsWith("BETWEEN")) {
            SqlExpression[] bounds = ((SqlExpressionList)c.GetRight()).GetExprList();
            inner = new Node { Op = "AND", Left = new Node { Op = ">=", Column = node.Column, Value = Value(bounds[0]) }, Right = new Node { Op = "<=", Column = node.Column, Value = Value(bounds[1]) } };
          }
          else if (op.EndsWith("LIKE"))
            inner = new Node { Op = "LIKE", Column = node.Column, Value = Value(c.GetRight()) };
          else
            throw new Pq("rsb:Operator", "Unsupported operator " + c.GetCustomOp() + ".");
          return negated ? new Node { Op = "NOT", Left = inner } : inner;
        }
        default:
          throw new Pq("rsb:Operator", "Unsupported operator " + c.GetOperator() + ".");
      }
      node.Value = Value(c.GetRight());
      // "= NULL" and "<> NULL" become IS NULL and IS NOT NULL, so "col = @p" with a null @p
      // matches null values instead of no rows.
      if (node.Value == null && (node.Op == "=" || node.Op == "<>"))
        node.Op = node.Op == "=" ? "IS NULL" : "IS NOT NULL";
      return node;
    }
  }
}
