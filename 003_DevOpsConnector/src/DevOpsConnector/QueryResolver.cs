/*
 * Binds the column references in a parsed query tree to table metadata and rebuilds SQL text for
 * each table from the bound references. BuildItemList runs once, on first use. It climbs from each
 * source boundary to its top node, splits off a head root and an optional tail root into flattened
 * chains, sorts the remaining roots by WN and caches them in items. BuildBoundaries then collects
 * every IBoundary under items and the chains into boundaries. ExpandSources assigns ordinals and
 * metadata to those boundaries and expands "*" into one copy per column, and GetResultsFor,
 * ParseSelect and BuildPivotQuery turn the bound boundaries into statements. SetSources must come
 * before any call that reaches BuildItemList, and InitColumnScope before the methods that use
 * columnScope.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EvdeFen.Sql;
using SqlTableValues = EvdeFen.Sql.SqlFormulaColumn;

namespace DevOpsConnector {
  /// <summary>
  /// Acts as the CommandContext handed to each qualifying boundary's KQ in BuildBoundaries.
  /// </summary>
  internal class QueryResolver : CommandContext {

    /* OVERALL */
    private bool keepAll = false;

    /* CONFIGURATION */
    private FunctionMap<string, SourceEntry> sources;
    /// <summary>
    /// When false, BuildItemList never takes a tail root, so tailChain stays the empty list it
    /// starts as.
    /// </summary>
    private bool collectTail = false;
    /// <summary>
    /// Null until BuildItemList first runs; after that the same list is returned, so later
    /// SetSources or ResetAll calls do not rebuild it.
    /// </summary>
    private ItemList<RowContext> items;
    /// <summary>
    /// Supplies rK, rW and rr, which decide unmatched marking, binding notification and the
    /// passthrough path.
    /// </summary>
    private ExecutionContext context;
    /// <summary>
    /// Created only by InitColumnScope; GetTableClauses, RegisterTable, IsResolved,
    /// GetQueryParameters and GetResultRange dereference it unchecked.
    /// </summary>
    private ColumnScope columnScope;

    /* DATA */
    private ItemList<IBoundary> boundaries;
    /// <summary>
    /// Count of sorted roots that are not Wo, WY or Ws. Positions below it feed BuildBoundaries'
    /// seen set, and ResolveAll raises it when a wildcard expands.
    /// </summary>
    private int activeCount = 0;
    /// <summary>
    /// Starts as an empty list so GetHeadChain and the resolve loops never meet null when no head
    /// root exists.
    /// </summary>
    private ItemList<RowContext> headChain = new ItemList<RowContext>();
    private ItemList<RowContext> tailChain = new ItemList<RowContext>();


    /// <summary>
    /// InitColumnScope reads the set stored under key 0, so SetTableSet(0, ...) should precede it.
    /// </summary>
    private CacheDictionary<int, ItemList<SqlTable>> tableSets = new CacheDictionary<int, ItemList<SqlTable>>();

    /// <summary>
    /// Every bindings entry's F() items are resolved against each table in ResolveAll's final pass.
    /// </summary>
    private CacheDictionary<SqlQueryStatement, QueryBindings> clauses = new CacheDictionary<SqlQueryStatement, QueryBindings>();
    /// <summary>
    /// When set, columns whose alias matches one of these are left out of "*" expansion.
    /// </summary>
    private SqlCollection<SqlColumn> selectColumns = null;

    private int pivotLevel = 0;
    private int depth = 0;

    /// <summary>
    /// ParseSelect passes the alias stored for its table to GetTableClauses.
    /// </summary>
    private CacheDictionary<SqlTable, string> tableAliases = new CacheDictionary<SqlTable, string>();


    public QueryResolver(ExecutionContext executionContext) {
      context = executionContext;
    }

    /// <summary>
    /// Gathers every boundary into boundaries. With markUnmatched, each column boundary is keyed by
    /// its oi() table name followed by oB(), lower-cased, so "Orders" and "Id" give "ordersid".
    /// Keys from item positions below activeCount go into the seen set. A column at a later
    /// position whose expression gets NoneMarker.h from context.rK().X, and whose key is not yet in
    /// the set, gets oV(true).
    /// </summary>
    private void BuildBoundaries(bool markUnmatched) {
      ItemList<IBoundary> all = new ItemList<IBoundary>();
      HashSet<string> seen = (markUnmatched ? new HashSet<string>() : null);
      for (int index = 0; index < items.GetCount(); index++) {
        RowContext item = items.ItemAt(index);
        ItemList<IBoundary> found = GatherBoundaries(item);
        all.AddRange(found);

        if (markUnmatched) {
          foreach (IBoundary boundary in found) {
            SqlExpression expression = boundary.oQ();
            if (expression is SqlColumn) {
              string key = boundary.oi().GetName() + boundary.oB();
              key = key.ToLower();

              // The set fills while the loop runs, so a later position is checked only against
              // keys from earlier active positions, never against keys first seen at later
              // positions.
              if (index < activeCount) {
                seen.Add(key);
              }
              else {
                if (context.rK().X(expression) == NoneMarker.h) {
                  if (!seen.Contains(key)) {
                    boundary.oV(true);
                  }
                }
              }
            }
          }
        }
      }

      ItemList<IBoundary> chained = new ItemList<IBoundary>();
      for (int index = 0; index < headChain.GetCount(); index++) {
        RowContext item = headChain.ItemAt(index);
        chained.AddRange(GatherBoundaries(item));
      }

      for (int index = 0; index < tailChain.GetCount(); index++) {
        RowContext item = tailChain.ItemAt(index);
        chained.AddRange(GatherBoundaries(item));
      }

      // Chain boundaries go after all item boundaries, which fixes their place at the end of
      // GetResultsFor's output.
      foreach (IBoundary boundary in chained) {
        all.Add(boundary);
      }

      // KQ runs only after every boundary is gathered. SubQueryNode boundaries and those whose
      // WH() is false are skipped.
      foreach (IBoundary boundary in all) {
        if (boundary.WH() && !(boundary is SubQueryNode)) {
          boundary.KQ(this);
        }
      }

      this.boundaries = all;
    }

    /// <summary>
    /// Depth-first flattening. A GroupNode is kept whole without descending into it, a node whose
    /// Wp is null or empty is kept as a leaf, and any other node is replaced by its flattened
    /// descendants. For example, A with Wp [B, C] and B with Wp [D] gives [D, C].
    /// </summary>
    private ItemList<RowContext> FlattenBindings(ItemList<ColumnBinding> bindings) {
      ItemList<RowContext> flat = new ItemList<RowContext>();

      foreach (RowContext binding in bindings) {
        if (binding is GroupNode) {
          flat.Add(binding);
        }
        else {
          ItemList<ColumnBinding> children = binding.Wp();
          if (children == null || children.GetCount() == 0) {
            flat.Add(binding);
          }
          else {
            flat.AddRange(FlattenBindings(children));
          }
        }
      }

      return flat;
    }

    /// <summary>
    /// Climbs Wx until it returns null and tests whether the top node is a RootNode. ResolveColumns
    /// uses the result to choose between table names and aliases.
    /// </summary>
    private bool HasRootNode(RowContext node) {
      while (node.Wx() != null) {
        node = node.Wx();
      }

      return (node is RootNode);
    }

    /// <summary>
    /// Case-insensitive match against the selectColumns aliases; returns false when none were set.
    /// </summary>
    private bool IsSelectAlias(string alias) {
      if (this.selectColumns != null) {
        foreach (SqlColumn column in this.selectColumns) {
          if (StringHelpers.EqualsIgnoreCase(alias, column.GetAlias())) {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Post-order. Children are resolved first, and any boundaries a child expands into are handed
    /// to node.Ho(child, item) one by one. A boundary node is then resolved only against a matching
    /// table. A "*" yields a list of om() copies, one per eligible column. Any other reference is
    /// bound in place, first by column alias when We() holds, then through columnsByName. The
    /// method returns the copies for "*" (possibly none) and null in every other case.
    /// </summary>
    private ItemList<IBoundary> ResolveColumns(bool realias, bool byTableAlias, CacheDictionary<string, ItemList<ColumnInfo>> columnsByName, ColumnInfo[] columns, RowContext node, SqlTable table, int offset) {
      ItemList<ColumnBinding> children = node.Wp();
      ItemList<IBoundary> expanded = null;
      if (children != null) {
        foreach (ColumnBinding child in children) {
          expanded = ResolveColumns(realias, byTableAlias, columnsByName, columns, child, table, offset);

          if (expanded != null) {
            foreach (IBoundary item in expanded) {
              node.Ho(child, item);
            }

            // The child's copies are spent on Ho here, so the value returned upward reflects only
            // this node's own wildcard.
            expanded = null;
          }
        }
      }

      if (node is IBoundary) {
        IBoundary boundary = (IBoundary)node;

        bool atRoot = HasRootNode(node);
        // Under a RootNode, tables are compared by name; elsewhere they are compared by alias.
        string nodeTable = (atRoot ? boundary.oi().GetName() : boundary.oi().GetAlias());
        string tableName = (atRoot ? table.GetName() : table.GetAlias());
        // A mismatch returns before the unrecognized check, so a reference is reported only when
        // its table matches the one being tried.
        if (!StringHelpers.EqualsIgnoreCase(nodeTable, tableName)) {
          return null;
        }

        bool resolved = false;
        if (StringHelpers.EqualsIgnoreCase(boundary.oB(), "*")) {
          expanded = new ItemList<IBoundary>();
          resolved = true;
          foreach (ColumnInfo column in columns) {
            if (byTableAlias) {
              // With byTableAlias, "*" takes only the columns whose table alias equals this
              // table's alias.
              if (!StringHelpers.EqualsIgnoreCase(column.GetTableAlias(), table.GetAlias())) {
                continue;
              }
            }

            if (IsSelectAlias(column.GetColumnAlias())) {
              continue;
            }

            IBoundary copy = boundary.om();
            expanded.Add(copy);

            // Ordinals are shifted by offset; offset 10 and column ordinal 2 give 12.
            int ordinal = offset + column.GetOrdinal();
            copy.Hm(ordinal, WithTableAlias(realias, column, table.GetAlias()));
          }
        }
        else {
          ColumnInfo match = null;
          if (boundary.We()) {
            foreach (ColumnInfo column in columns) {
              if (StringHelpers.EqualsIgnoreCase(column.GetColumnAlias(), boundary.WD())) {
                match = column;
                break;
              }
            }
          }

          if (match == null) {
            // The caller's columnsByName keys must use this same lower-cased form. For example, oB
            // "Id" with byTableAlias and alias "o" looks up "id::o", and without byTableAlias it
            // looks up "id".
            string key = (byTableAlias ? boundary.oB() + "::" + boundary.oi().GetAlias() : boundary.oB());
            key = key.ToLower();

            if (columnsByName.ContainsKey(key)) {
              ItemList<ColumnInfo> candidates = columnsByName.P(key);
              // With several candidates, IdentifierChecks.X is called with the first one's alias;
              // if it returns normally, the first candidate is still the one bound.
              if (candidates.GetCount() > 1) {
                IdentifierChecks.X(candidates.ItemAt(0).GetColumnAlias(), null);
              }

              match = candidates.ItemAt(0);
            }
          }

          if (match != null) {
            resolved = true;

            int ordinal = offset + match.GetOrdinal();
            boundary.Hm(ordinal, WithTableAlias(realias, match, table.GetAlias()));
          }
        }

        // Boundaries with WB() set may stay unbound without raising this error.
        if (!resolved && !boundary.WB()) {
          string name = node.WU();
          // The message names the reference as WU.WV, or as WV alone when WU is null or empty.
          name = StringHelpers.IsNullOrEmpty(name) ? node.WV() : name + "." + node.WV();
          throw new Exception("Column or function '" + name + "' is not recognized");
        }

        return expanded;
      }

      return null;
    }

    /// <summary>
    /// Returns the column unchanged when realias is false or the alias carries the fixed prefix
    /// below. Otherwise it builds a MetaInfo copy whose table alias is tableAlias. When the column
    /// has non-empty InternalTableName extra info, every extra-info name and value is copied as
    /// alternating entries, and a further InternalTableName entry with an empty value is appended
    /// after them; in all other cases no extra info is passed.
    /// </summary>
    private ColumnInfo WithTableAlias(bool realias, ColumnInfo column, string tableAlias) {
      if (!realias) {
        return column;
      }

      if (tableAlias != null && tableAlias.StartsWith("mq1234567890")) {
        return column;
      }

      string internalTable = column.GetExtraInfo("InternalTableName");
      ItemList<string> extraInfo = null;
      if (internalTable != null && internalTable.Length > 0) {
        extraInfo = new ItemList<string>();

        string[] names = column.ListExtraInfoNames();
        for (int index = 0; index < names.Length; index++) {
          string name = names[index];
          extraInfo.Add(name);
          extraInfo.Add(column.GetExtraInfo(name));
        }

        extraInfo.Add("InternalTableName");
        extraInfo.Add("");
      }

      return new MetaInfo(column.GetOrdinal(),
          column.GetCatalogName(),
          column.GetSchemaName(),
          column.GetTableName(),
          tableAlias,
          column.GetColumnName(),
          column.GetColumnAlias(),
          column.GetDataType(),
          column.GetBinaryDataType(),
          column.GetColumnSize(),
          column.GetPrecision(),
          column.GetScale(),
          column.GetIsDbGenerated(),
          column.GetIsOwnedByDB(),
          column.GetIsHidden(),
          column.GetIsNullable(),
          column.GetIsReadonly(),
          column.GetIsKey(),
          column.GetIsAutoIncrement(),
          column.GetDescription(),
          column.GetReference(),
          extraInfo);
    }

    /// <summary>
    /// Splits results among the tables written to the FROM clause and adds each of those tables to
    /// tables, in order. A plain table gets the results filtered by its alias. For a nested join,
    /// the unfiltered results are handed out to the joined tables in turn; each boundary goes to
    /// the first table whose alias satisfies StringHelper.n with its WU(), and boundaries matching
    /// none are left out.
    /// </summary>
    private CacheDictionary<SqlTable, ItemList<IBoundary>> GroupResultsByTable(SqlTable table, ItemList<SqlTable> tables) {
      CacheDictionary<SqlTable, ItemList<IBoundary>> grouped = new CacheDictionary<SqlTable, ItemList<IBoundary>>();
      if (!table.IsNestedJoinTable()) {
        ItemList<IBoundary> results = this.GetResultsFor(table.GetAlias());
        grouped.c(table, results);
        tables.Add(table);
      }
      else {
        ItemList<IBoundary> remaining = this.GetResultsFor(null);
        ItemList<SqlTable> joined = IdentifierChecks.O(table);
        foreach (SqlTable joinedTable in joined) {
          string alias = joinedTable.GetAlias();

          ItemList<IBoundary> tableResults = new ItemList<IBoundary>();
          grouped.c(joinedTable, tableResults);
          tables.Add(joinedTable);

          // The index moves only when the item stays, because RemoveAt shifts the next item into
          // the current slot.
          for (int index = 0; index < remaining.GetCount();) {
            IBoundary boundary = remaining.ItemAt(index);
            if (StringHelper.n(alias, boundary.WU())) {
              remaining.RemoveAt(index);
              tableResults.Add(boundary);
            }
            else {
              index++;
            }
          }
        }
      }

      return grouped;
    }

    public void SetKeepAll(bool value) {
      this.keepAll = value;
    }

    public bool GetKeepAll() {
      return this.keepAll;
    }

    /// <summary>
    /// Must be called before BuildItemList's first run, which reads sources without a null check
    /// and caches its result.
    /// </summary>
    public void SetSources(FunctionMap<string, SourceEntry> map, bool tail) {
      sources = map;
      collectTail = tail;
    }

    /// <summary>
    /// Splices wildcard expansions into nodes. When a node expands into k copies, it is replaced by
    /// them in place, and index and activeCount both grow by k - 1 so the copies are not revisited.
    /// For example, "*" at index 2 with 4 copies occupies positions 2 to 5, and the next node read
    /// is at 6. An expansion with no copies leaves the "*" node where it was.
    /// </summary>
    private void ResolveAll(ItemList<RowContext> nodes, bool realias, bool byTableAlias, ItemList<SqlTable> tables, CacheDictionary<string, ItemList<ColumnInfo>> columnsByName, ColumnInfo[] columns, int offset) {
      for (int index = 0; index < nodes.GetCount(); index++) {
        RowContext node = nodes.ItemAt(index);

        // Loop through and resolve any wildcards to all columns of each table
        // and find every column, from every table, in the nested joins.

        foreach (SqlTable table in tables) {
          ItemList<IBoundary> expanded = ResolveColumns(realias, byTableAlias, columnsByName, columns, node, table, offset);

          if (expanded != null && expanded.GetCount() > 0) {
            nodes.RemoveAt(index);

            int position = index;
            foreach (IBoundary boundary in expanded) {
              nodes.InsertAt(position++, boundary);
            }

            int added = expanded.GetCount() - 1;
            index += added;
            activeCount += added;
          }
        }
      }

      // Now perform a final pass resolving any columns that haven't been
      // explicitly resolve yet.  

      foreach (SqlTable table in tables) {
        foreach (RowContext node in headChain) {
          ResolveColumns(realias, byTableAlias, columnsByName, columns, node, table, offset);
        }

        foreach (RowContext node in this.tailChain) {
          ResolveColumns(realias, byTableAlias, columnsByName, columns, node, table, offset);
        }

        foreach (QueryBindings bindings in clauses.Values) {
          foreach (ExpressionItem item in bindings.F()) {
            ResolveColumns(realias, byTableAlias, columnsByName, columns, item, table, offset);
          }
        }
      }

      // Regathers without marking, so boundaries now includes the wildcard copies spliced in
      // above.
      BuildBoundaries(false);
    }

    /// <summary>
    /// Calls Wi on each node of items and both chains. The items cache itself is kept, so
    /// BuildItemList still returns the same list afterwards.
    /// </summary>
    public void ResetAll() {
      // Go through and clear everything resolved portion of the parse tree so
      // that it can be regenerated.

      if (items != null) {
        foreach (RowContext node in items) {
          node.Wi();
        }
      }

      if (headChain != null) {
        foreach (RowContext node in headChain) {
          node.Wi();
        }
      }

      if (this.tailChain != null) {
        foreach (RowContext node in this.tailChain) {
          node.Wi();
        }
      }
    }

    /// <summary>
    /// Hands the sorted roots to the context's rW() bindings, if there are any.
    /// </summary>
    private void NotifyBindings(ItemList<RowContext> nodes) {
      QueryBindings bindings = context.rW();
      if (bindings != null) {
        bindings.v(nodes);
      }
    }

    /// <summary>
    /// The item list comes from BuildItemList, which builds it on first use; boundaries is
    /// regathered at the end of ResolveAll.
    /// </summary>
    public void ExpandSources(bool realias, bool byTableAlias, ItemList<SqlTable> tables, CacheDictionary<string, ItemList<ColumnInfo>> columnsByName, ColumnInfo[] columns, int offset) {
      this.ResolveAll(BuildItemList(), realias, byTableAlias, tables, columnsByName, columns, offset);
    }

    public ExecutionContext GetContext() {
      return context;
    }

    /// <summary>
    /// Post-order: a node's descendants are listed before the node itself, so an IBoundary N with
    /// an IBoundary child C gives [C, N].
    /// </summary>
    private ItemList<IBoundary> GatherBoundaries(RowContext node) {
      ItemList<IBoundary> found = new ItemList<IBoundary>();
  
      ItemList<ColumnBinding> children = node.Wp();
      if (children != null) {
        foreach (ColumnBinding child in children) {
          found.AddRange(GatherBoundaries(child));
        }
      }

      if (node is IBoundary) {
        found.Add((IBoundary)node);
      }

      return found;
    }

    /// <summary>
    /// Writes catalog, schema and name through TextAppender.b, with dots only between the parts
    /// that are present, so a null catalog yields schema.name. An alias adds " AS alias", and any
    /// cross apply text is appended directly after.
    /// </summary>
    private SqlTextBuilder AppendTableName(SqlTextBuilder builder, SqlTable table) {
      bool qualified = false;
      if (table.GetCatalog() != null) {
        builder = TextAppender.b(builder, table.GetCatalog());
        qualified = true;
      }

      if (table.GetSchema() != null) {
        if (qualified) {
          builder.Uj(".");
        }

        builder = TextAppender.b(builder, table.GetSchema());
        qualified = true;
      }

      if (table.GetName() != null) {
        if (qualified) {
          builder.Uj(".");
        }

        builder = TextAppender.b(builder, table.GetName());
      }

      // Finally, add the alias in if we have one.
      string alias = table.GetAlias();
      if (!StringHelpers.IsNullOrEmpty(alias)) {
        builder.Uj(" AS ");
        builder = TextAppender.b(builder, alias);
      }

      // This query uses cross apply.
      SqlCrossApply crossApply = table.GetCrossApply();
      if (crossApply != null) {
        SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
        builder.Uj(sqlBuilder.BuildCrossApply(crossApply));
      }

      return builder;
    }

    /// <summary>
    /// ParseSelect builds one statement for each string returned here.
    /// </summary>
    private string[] GetTableClauses(ItemList<SqlTable> tables, string alias) {
      return columnScope.h(BuildItemList(), tables, alias);
    }

    public void RegisterTable(SqlTable table) {
      ItemList<SqlTable> tables = new ItemList<SqlTable>();
      tables.Add(table);
      columnScope.h(BuildItemList(), tables);
    }

    /// <summary>
    /// Runs once and is then memoised in items. Each source boundary is climbed to its top node. A
    /// top node with Wg() becomes the head root; with collectTail, a top node with WY() but not
    /// Wo() becomes the tail root; the rest are deduplicated through a HashSet. The remaining roots
    /// are sorted by WN, counted, and stored before boundaries are gathered and the bindings are
    /// notified.
    /// </summary>
    public ItemList<RowContext> BuildItemList() {
      if (items != null) {
        return items;
      }

      RowContext head = null;
      RowContext tail = null;
      HashSet<RowContext> roots = new HashSet<RowContext>();
      foreach (SourceEntry entry in sources.Values) {
        foreach (IBoundary boundary in entry.ri()) {
          RowContext root = boundary;
          while (root.Wx() != null) {
            root = root.Wx();
          }

          if (root.Wg()) {
            // If several top nodes pass Wg(), the last one met is kept.
            head = root;
            continue;
          }

          if (collectTail && root.WY() && !root.Wo()) {
            tail = root;
            continue;
          }

          if (roots.Contains(root)) {
            continue;
          }

          roots.Add(root);
        }
      }

      // First see what we have for pseuo-columns.
      if (head != null) {
        // The head chain is the head root followed by its flattened Wp descendants.
        headChain = this.FlattenBindings(head.Wp());
        headChain.Insert(0, head);
      }

      if (tail != null) {
        this.tailChain = this.FlattenBindings(tail.Wp());
        this.tailChain.Insert(0, tail);
      }

      ItemList<RowContext> list = new ItemList<RowContext>();
      foreach (RowContext root in roots) {
        list.Add(root);
      }

      // HashSet enumeration order is unspecified, so sorting by WN gives the list its order.
      RowContext[] sorted = list.ToTypedArray(typeof(RowContext));

      Array.Sort(sorted, new ItemOrderComparer());

      // Counts only the roots that are not Wo, WY or Ws; BuildBoundaries relies on this count.
      activeCount = 0;
      foreach (RowContext root in sorted) {
        if (!root.Wo() && !root.WY() && !root.Ws()) {
          activeCount++;
        }
      }

      list.Clear();
      list.AddRange(sorted);
      // Items is set before BuildBoundaries runs, because that method reads items and activeCount.
      items = list;

      // Call our post-processor to associate columns to tables and determine the number of columns in the request.
      this.BuildBoundaries(true);
      NotifyBindings(list);
      return list;
    }

    public int GetActiveCount() {
      return activeCount;
    }

    public int GetPivotLevel() {
      return pivotLevel;
    }

    public void SetPivotLevel(int level) {
      pivotLevel = level;
    }

    public int GetDepth() {
      return this.depth;
    }

    public void SetDepth(int value) {
      this.depth = value;
    }

    public ItemList<RowContext> GetHeadChain() {
      return headChain;
    }

    public ItemList<RowContext> GetTailChain() {
      return this.tailChain;
    }

    public ItemList<SqlTable> GetTableSet(int key) {
      return tableSets.P(key);
    }

    public void SetTableSet(int key, ItemList<SqlTable> tables) {
      if (tableSets == null) {
        tableSets = new CacheDictionary<int, ItemList<SqlTable>>();
      }

      tableSets.c(key, tables);
    }

    /// <summary>
    /// Only the first call creates the scope; later calls ignore their arguments. It builds the
    /// item list and reads table set 0.
    /// </summary>
    public void InitColumnScope(int first, int second) {
      if (columnScope == null) {
        columnScope = new ColumnScope(first, second, context);

        string[] references = null;
        columnScope.I(BuildItemList(), tableSets.P(0), references);
      }
    }

    public bool IsResolved(SqlTable table) {
      return columnScope.u(table);
    }

    /// <summary>
    /// A null alias is ignored, so any alias already stored for the table is kept.
    /// </summary>
    public void SetTableAlias(SqlTable table, string alias) {
      if (alias != null) {
        tableAliases.c(table, alias);
      }
    }

    /// <summary>
    /// Returns false, changing nothing, when no alias is stored for the table.
    /// </summary>
    public bool RemoveTableAlias(SqlTable table) {
      if (!tableAliases.ContainsKey(table)) {
        return false;
      }

      tableAliases.E(table);
      return true;
    }

    public EvdeFen.Sql.QueryParameterCollection GetQueryParameters(SqlTable table) {
      return columnScope.M(table);
    }

    public ColumnKeyMap GetResultRange(SqlTable table, int index) {
      return columnScope.S(table, index, null);
    }

    /// <summary>
    /// Passthrough path: the table-valued function must have exactly one value, and that value must
    /// evaluate to a string; it becomes a single UNPARSED parser. Otherwise it builds "SELECT
    /// [DISTINCT] columns FROM table" and appends each clause from GetTableClauses, giving one
    /// parsed, and when a connection is given normalized, statement per clause.
    /// </summary>
    public SqlParser[] ParseSelect(bool distinct, SqlTable table, DataConnection connection) {
      if (IdentifierChecks.a(table) && GetContext().rr().k()) {
        // We have a passthrough query
        SqlTableValues function = table.GetTableValueFunction();
        SqlCollection<SqlExpression> values = function.GetValues();

        if (values == null || values.Size() != 1) {
          throw new Exception("The native query cannot be spotted from the SELECT statement with table-valued function");
        }

        SqlTextBuilder nativeBuilder = new SqlTextBuilder();

        SqlValue value = values.Get(0).Evaluate();
        if (value == null || value.GetValueType() != SqlValueType.STRING) {
          throw new Exception("Cannot extract the native query");
        }
        nativeBuilder.Uj(value.GetValueAsString("Unknown native query"));

        string nativeQuery = nativeBuilder.ToString();

        SqlPassThroughStatement statement = new SqlPassThroughStatement(new SqlTokenizer(nativeQuery), null);
        SqlParser[] passThrough = new SqlParser[1];
        passThrough[0] = new SqlParser(nativeQuery, statement, StatementType.UNPARSED);

        return passThrough;
      }

      ItemList<SqlTable> tables = new ItemList<SqlTable>();
      CacheDictionary<SqlTable, ItemList<IBoundary>> resultsByTable = this.GroupResultsByTable(table, tables);

      SqlTextBuilder builder = new SqlTextBuilder();
      builder.Uj("SELECT ");

      if (distinct) {
        builder.Uj("DISTINCT ");
      }

      // Stays true only when every table has no results; the metadata fallback below depends on
      // this.
      bool noColumns = true;
      foreach (SqlTable source in tables) {
        if (resultsByTable.P(source).GetCount() > 0) {
          noColumns = false;
          break;
        }
      }

      bool needsComma = false;
      foreach (SqlTable source in tables) {
        // First, resolve any column wildcard.
        ItemList<IBoundary> results = resultsByTable.P(source);

        // A table is treated as wildcard when it has no results or when any result's WD is "*".
        // Special results, those with WB or We, are still written after the wildcard.
        bool wildcard = (results.GetCount() == 0);
        bool special = false;
        foreach (IBoundary result in results) {
          wildcard |= StringHelpers.EqualsIgnoreCase(result.WD(), "*");
          special |= result.WB() || result.We();
        }

        if (wildcard) {
          SqlBuilder sqlBuilder = SqlBuilder.CreateBuilder();
          SqlCollection<SqlColumn> selected = new SqlCollection<SqlColumn>();

          if (results.GetCount() > 0 || noColumns) {
            // The wildcard is qualified with source when resultsByTable.k() is positive, and left
            // unqualified otherwise.
            selected.Add(new SqlWildcardColumn(resultsByTable.k() > 0 ? source : null));
          }

          // Metadata fallback: key columns are preferred, then the first column not flagged
          // IsPseudoColumn "true", then the first column. With columns Id (key) and Name, only Id
          // is selected. When GetColumns returns nothing, the wildcard stays.
          if (noColumns && results.GetCount() == 0 && !IsResolved(table)) {
            ColumnInfo[] tableColumns = connection.GetColumns(source.GetCatalog(), source.GetSchema(), source.GetName());
            if (tableColumns.Length > 0) {
              SqlCollection<SqlColumn> chosen = new SqlCollection<SqlColumn>();
              foreach (ColumnInfo info in tableColumns) {
                if (info.GetIsKey()) {
                  chosen.Add(new SqlGeneralColumn(source, info.GetColumnName()));
                }
              }

              if (chosen.Size() == 0) {
                foreach (ColumnInfo info in tableColumns) {
                  if (!StringHelpers.EqualsIgnoreCase(info.GetExtraInfo("IsPseudoColumn"), "true")) {
                    chosen.Add(new SqlGeneralColumn(source, info.GetColumnName()));
                    break;
                  }
                }
              }

              if (chosen.Size() == 0) {
                chosen.Add(new SqlGeneralColumn(source, tableColumns[0].GetColumnName()));
              }

              selected.Clear();
              selected.AddAll(chosen);
            }
          }

          if (selected.Size() > 0) {
            if (needsComma) {
              builder.Uj(", ");
            }

            builder.Uj(sqlBuilder.BuildColumns(selected));
            needsComma = true;
          }

          // Cleared after the first wildcard table, so a later table with no results adds no
          // columns.
          noColumns = false;
        }

        if (!wildcard || special) {
          foreach (IBoundary result in results) {
            // Under a wildcard, only WB or We results are written, which avoids repeating columns
            // the wildcard already covers.
            if (wildcard && !(result.WB() || result.We())) {
              continue;
            }

            builder = result.ox(needsComma ? builder.Uj(", ") : builder);
            needsComma = true;
          }
        }

        // This handles a PIVOT/UNPIVOT operation, if any.
        if (source.GetPivot() != null) {
          SqlPIVOT pivot = source.GetPivot();

          SqlCollection<SqlExpression> parameters = new SqlCollection<SqlExpression>();
          parameters.Add(pivot.GetValueColumn());
          if (pivot.GetType() == PIVOTType.UNPIVOT) {
            parameters.Add(pivot.GetPivotColumn());
          }

          SqlExpression[] pivotColumns = pivot.GetColumnList();
          for (int index = 0; index < pivotColumns.Length; index++) {
            SqlExpression expression = pivotColumns[index];
            if (expression is SqlColumn) {
              parameters.Add(this.RebindColumn((SqlColumn)expression, source));
            }
          }

          string marker = (pivot.GetType() == PIVOTType.PIVOT) ? "_@@@PIVOT@@@_" : "_@@@UNPIVOT@@@_";

          string alias = source.GetAlias();

          SqlFormulaColumn formula = StringHelpers.IsNullOrEmpty(alias) ? new SqlFormulaColumn(marker, parameters) : new SqlFormulaColumn(marker, alias, parameters);

          SqlCollection<SqlColumn> formulaColumns = new SqlCollection<SqlColumn>();
          formulaColumns.Add(formula);

          builder.Uj(", ").Uj(SqlBuilder.CreateBuilder().BuildColumns(formulaColumns));
        }
      }

      builder.Uj(" FROM ");
      if (table.IsNestedJoinTable()) {
        builder.Uj(SqlBuilder.CreateBuilder().BuildTable(table.GetNestedJoin()));
      }
      else if (table.IsFunctionValueTable()) {
        builder.Uj(SqlBuilder.CreateBuilder().BuildTableValueFunction(table.GetTableValueFunction()));
      }
      else {
        builder = this.AppendTableName(builder, table);
      }

      // Produces one parser per clause, so an empty clause array gives an empty result.
      string[] tableClauses = GetTableClauses(tables, tableAliases.P(table));
      SqlParser[] parsers = new SqlParser[tableClauses.Length];
      int count = 0;
      foreach (string clause in tableClauses) {
        SqlTextBuilder statementText = new SqlTextBuilder(builder.ToString());
        statementText.Uj(" ").Uj(clause);

        SqlParser parser = SqlParser.Parse(statementText.ToString());
        if (connection != null) {
          SqlParser.Normalize(parser, connection, connection.pK());
        }

        parsers[count++] = parser;
      }

      return parsers;
    }

    /// <summary>
    /// Re-targets a column at table. A wildcard gets a new wildcard on table, and other general
    /// columns keep their name, alias, value expression and alias flag; any other column type is
    /// returned unchanged.
    /// </summary>
    private SqlExpression RebindColumn(SqlColumn column, SqlTable table) {
      if (column is SqlGeneralColumn) {
        if (column is SqlWildcardColumn) {
          column = new SqlWildcardColumn(table);
        }
        else {
          column = new SqlGeneralColumn(table, column.GetColumnName(), column.GetAlias(), column.GetValueExpr(), column.HasAlias());
        }
      }

      return column;
    }

    /// <summary>
    /// With a null alias, it takes every boundary that is not a DerivedRoot; otherwise it takes
    /// those whose oi() alias equals alias, ignoring case. WB boundaries that are Ws but not Wg are
    /// skipped, and other WB boundaries with WK, WW, WY, Wo or Wg raise an error. Duplicates are
    /// dropped by key, and the first occurrence wins.
    /// </summary>
    public ItemList<IBoundary> GetResultsFor(string alias) {
      BuildItemList();

      object present = new object();
      CacheDictionary<string, object> seenKeys = new CacheDictionary<string, object>();

      ItemList<IBoundary> results = new ItemList<IBoundary>();
      foreach (IBoundary boundary in boundaries) {
        AssertHelper.Assert(boundary.oi() != null);
        if (alias == null && !(boundary is DerivedRoot) || StringHelpers.EqualsIgnoreCase(boundary.oi().GetAlias(), alias)) {
          if (boundary.WB()) {
            if (boundary.Ws() && !boundary.Wg()) {
              continue;
            }

            if (boundary.WK() || boundary.WW() || boundary.WY() || boundary.Wo() || boundary.Wg()) {
              throw new Exception("Query cannot be executed since there are no results for server function or pseudo-column value: " + boundary.WV());
            }
          }

          // Key example: with a null alias, oB "id", table alias "o" and We with WD "x", the key
          // is "ID->O->X".
          string key = boundary.oB();
          if (key != null) {
            string tableAlias = boundary.oi().GetAlias();
            if (alias == null && tableAlias != null) {
              key += "->" + tableAlias;
            }

            key = key.ToUpper();
          }

          if (boundary.We()) {
            string columnAlias = boundary.WD();
            if (columnAlias != null) {
              columnAlias = columnAlias.ToUpper();
              if (key != null) {
                key += "->" + columnAlias;
              }
              else {
                key = columnAlias;
              }
            }
          }

          if (!seenKeys.ContainsKey(key)) {
            seenKeys.c(key, present);
            results.Add(boundary);
          }
        }
      }

      return results;
    }

    /// <summary>
    /// Returns null unless table has a pivot and statement is a SqlSelectStatement. Names from
    /// columnNames that are found neither among the pivot's source columns nor, for PIVOT, as the
    /// pivot column become extra columns qualified by the alias. The statement's columns are pruned
    /// and the extras placed first. For PIVOT, the source becomes a grouped inner select wrapped in
    /// a grouped outer aggregation, and the last kept column is pointed at that aggregation.
    /// </summary>
    public SqlQueryStatement BuildPivotQuery(SqlQueryStatement statement, SqlTable table, string[] columnNames) {
      if (table.GetPivot() == null || statement == null) {
        return null;
      }

      if (!(statement is SqlSelectStatement)) {
        return null;
      }

      SqlPIVOT pivot = table.GetPivot();
      string alias = StringHelpers.IsNullOrEmpty(table.GetAlias()) ? "" : table.GetAlias();

      // For PIVOT, the value column must be a formula whose name passes IdentifierChecks.b;
      // anything else is rejected.
      if (pivot.GetType() == PIVOTType.PIVOT && !(pivot.GetValueColumn() is SqlFormulaColumn && IdentifierChecks.b(pivot.GetValueColumn().GetColumnName()))) {
        throw new Exception("Wrong pivot column specified.");
      }

      SqlCollection<SqlColumn> extraColumns = new SqlCollection<SqlColumn>();

      if (columnNames != null) {
        // For UNPIVOT, the sources are the list columns; for PIVOT, they are the general columns
        // gathered from inside the aggregate value column.
        SqlCollection<SqlColumn> pivotSourceColumns = pivot.GetType() == PIVOTType.UNPIVOT ? this.ColumnsOf(pivot.GetColumnList()) : this.CollectAggregateColumns(pivot.GetValueColumn(), null);
        foreach (string name in columnNames) {
          if (pivot.GetType() == PIVOTType.PIVOT && StringHelpers.EqualsIgnoreCase(name, pivot.GetPivotColumn().GetColumnName())) {
            continue;
          }

          bool found = false;
          foreach (SqlColumn column in pivotSourceColumns) {
            if (StringHelpers.EqualsIgnoreCase(name, column.GetColumnName())) {
              found = true;
              break;
            }
          }

          if (!found) {
            SqlTable aliasTable = new SqlTable(alias);
            extraColumns.Add(new SqlGeneralColumn(aliasTable, name, name));
          }
        }
      }

      SqlCollection<SqlColumn> pivotColumns = pivot.GetType() == PIVOTType.PIVOT ? this.ColumnsOf(pivot.GetColumnList()) : null;

      SqlCollection<SqlColumn> kept = new SqlCollection<SqlColumn>();
      foreach (SqlColumn column in statement.GetColumns()) {
        if (column is SqlWildcardColumn || StringHelpers.EqualsIgnoreCase(column.GetColumnName(), "*")) {
          continue;
        }

        // For PIVOT, columns matching a list column or an extra column are dropped; for UNPIVOT,
        // only those matching the pivot or value column are.
        if (pivotColumns != null) {
          bool matched = false;
          foreach (SqlColumn pivotColumn in pivotColumns) {
            if (this.SameColumnName(column, pivotColumn)) {
              matched = true;
              break;
            }
          }

          foreach (SqlColumn extraColumn in extraColumns) {
            if (this.SameColumnName(column, extraColumn)) {
              matched = true;
              break;
            }
          }

          if (!matched) {
            kept.Add(column);
          }

          continue;
        }

        if (!this.SameColumnName(column, pivot.GetPivotColumn()) && !this.SameColumnName(column, pivot.GetValueColumn())) {
          kept.Add(column);
        }
      }

      // Inserting at position 0 from the back keeps the extras in their order: [A, B] inserts B,
      // then A, giving A, B, kept.
      for (int index = extraColumns.Size() - 1; index >= 0; index--) {
        kept.Add(0, extraColumns.Get(index));
      }

      statement.SetColumns(kept);
      SqlTable source = new SqlTable(table.GetCatalog(), table.GetSchema(), table.GetName(), alias, table.GetJoin(), table.GetNestedJoin(), table.GetQuery(), table.GetTableValueFunction(), table.GetCrossApply(), null);

      if (pivot.GetType() == PIVOTType.PIVOT) {
        SqlCollection<SqlColumn> innerColumns = new SqlCollection<SqlColumn>();
        SqlCollection<SqlExpression> groupBy = new SqlCollection<SqlExpression>();
        // Every kept column but the last goes into the inner select and its GROUP BY. For kept
        // [Region, Year, P], the inner select is Region, Year, the pivot column and the value
        // column, grouped by Region, Year and the pivot column.
        for (int index = kept.Size() - 2; index >= 0; index--) {
          SqlColumn column = kept.Get(index);
          innerColumns.Add(0, column);
          groupBy.Add(column);
        }

        groupBy.Add(pivot.GetPivotColumn());
        innerColumns.Add(pivot.GetPivotColumn());
        innerColumns.Add(pivot.GetValueColumn());

        SqlSelectStatement inner = new SqlSelectStatement(statement.GetDialectProcessor());
        inner.SetColumns(innerColumns);
        inner.SetTable(source);
        inner.SetGroupByClause(groupBy, false);

        source = new SqlTable(inner, alias);

        SqlCollection<SqlColumn> outerColumns = new SqlCollection<SqlColumn>();
        SqlCollection<SqlExpression> outerGroupBy = new SqlCollection<SqlExpression>();
        for (int index = 0; index < kept.Size() - 1; index++) {
          // Clones are used so the outer select does not share column objects with the inner one.
          SqlColumn column = (SqlColumn)(kept.Get(index)).Clone();
          outerColumns.Add(column);
          outerGroupBy.Add(column);
        }

        string aggregationName = "_@@@PIVOT_AGGREGATION@@@_";
        bool isCount = StringHelpers.EqualsIgnoreCase(pivot.GetValueColumn().GetColumnName(), AggregateFunctionBase.CountName);
        // A COUNT value column gets its own alias, which is later referenced by the last kept
        // column.
        string aggregationAlias = isCount ? "_@@@PIVOT_COUNT_AGGREGATION@@@_" : "_@@@PIVOT_AGGREGATION@@@_";

        SqlCollection<SqlExpression> valueParameters = new SqlCollection<SqlExpression>();
        string valueAlias = pivot.GetValueColumn().GetAlias();
        valueParameters.Add(pivot.GetPivotColumn());
        valueParameters.Add(new SqlGeneralColumn(valueAlias));

        SqlFormulaColumn valueFunction = new SqlFormulaColumn(ValueFunctionNames.k, valueParameters);

        SqlCollection<SqlExpression> aggregationParameters = new SqlCollection<SqlExpression>();
        aggregationParameters.Add(valueFunction);

        SqlFormulaColumn aggregation = new SqlFormulaColumn(aggregationName, aggregationAlias, aggregationParameters);
        outerColumns.Add(aggregation);

        SqlSelectStatement outer = new SqlSelectStatement(statement.GetDialectProcessor());
        outer.SetColumns(outerColumns);
        outer.SetTable(source);
        outer.SetGroupByClause(outerGroupBy, false);

        outer = new MockedQuery(outer, false, true);

        source = new SqlTable(outer, alias);
        // The last kept column is cast to SqlFormulaColumn, and its first parameter is pointed at
        // the aggregation alias of the outer select.
        SqlCollection<SqlExpression> lastParameters = ((SqlFormulaColumn)(kept.Get(kept.Size() - 1))).GetParameters();
        lastParameters.Set(0, new SqlGeneralColumn(aggregationAlias));
      }

      statement.SetTable(source);

      return new MockedQuery((SqlSelectStatement)statement, false, true);
    }

    /// <summary>
    /// Keeps only the SqlColumn entries, in their original order.
    /// </summary>
    private SqlCollection<SqlColumn> ColumnsOf(SqlExpression[] expressions) {
      SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
      foreach (SqlExpression expression in expressions) {
        if (expression is SqlColumn) {
          columns.Add((SqlColumn)expression);
        }
      }

      return columns;
    }

    /// <summary>
    /// Recursive. The column must be a formula whose name passes IdentifierChecks.b, or an error is
    /// thrown, and nested formula parameters are held to the same check. General-column parameters
    /// are appended to collected in depth-first order.
    /// </summary>
    private SqlCollection<SqlColumn> CollectAggregateColumns(SqlColumn column, SqlCollection<SqlColumn> collected) {
      string name = column.GetColumnName();
      if (!(column is SqlFormulaColumn && IdentifierChecks.b(name))) {
        throw new Exception("Incorrect column " + name + ". Aggregate function expected.");
      }

      if (collected == null) {
        collected = new SqlCollection<SqlColumn>();
      }

      foreach (SqlExpression parameter in ((SqlFormulaColumn)column).GetParameters()) {
        if (parameter is SqlGeneralColumn) {
          collected.Add((SqlGeneralColumn)parameter);
        }
        else if (parameter is SqlFormulaColumn) {
          collected = this.CollectAggregateColumns((SqlFormulaColumn)parameter, collected);
        }
      }

      return collected;
    }

    /// <summary>
    /// Compares the column names only, ignoring case; tables and aliases are not considered.
    /// </summary>
    private bool SameColumnName(SqlColumn first, SqlColumn second) {
      return StringHelpers.EqualsIgnoreCase(first.GetColumnName(), second.GetColumnName());
    }

    public void SetSelectColumns(SqlCollection<SqlColumn> columns) {
      this.selectColumns = columns;
    }

    public void SetClauses(SqlQueryStatement statement, QueryBindings bindings) {
      this.clauses.c(statement, bindings);
    }

    public QueryBindings GetClauses(SqlQueryStatement statement) {
      return this.clauses.P(statement);
    }

    /// <summary>
    /// Sorts roots by WN ascending; BuildItemList uses it to order the cached item list.
    /// </summary>
    public sealed class ItemOrderComparer : IComparer<RowContext> {
      public int Compare(RowContext first, RowContext second) {
        return first.WN() - second.WN();
      }
    }

  }
}
