using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The names the operations call SoqlBuilder's members by.
    /// </summary>
    partial class SoqlBuilder
    {
        public SqlCollection<SqlColumnDefinition> GetColumnsToProcess() { return GetAlterTableColumns(); }

        public SqlAlterOptions GetAlterColumn() { return GetAlterOptions(); }

        public SqlCollection<SqlColumnDefinition> Md() { return GetCreateTableColumns(); }

        /// <summary>The start date of GETDELETED.</summary>
        public string Q() { return GetStartDate(); }

        /// <summary>The end date of GETDELETED.</summary>
        public string j() { return GetEndDate(); }

        public bool IsAutoUpsert() { return IsUpsertStatement(); }

        public string p(FunctionRegistry functions, SqlStatement query) { return BuildSelectClause(); }

        public string g() { return BuildSelectClause(); }

        public string aj() { return BuildFieldList(); }

        public string ak() { return BuildRelationshipFieldList(); }

        public bool ag() { return HasInnerJoin(); }

        public bool aQ() { return HasRequiredJoin(); }

        public void gr(string tableName) { SetTableNameOverride(tableName); }

        public void gQ(bool convert) { SetToolingApi(convert); }

        public void gg(bool deferBinary) { SetDeferredMode(deferBinary); }

        /// <summary>
        /// With a table name this resolves the name. Without an argument it builds the WHERE
        /// clause.
        /// </summary>
        public string M(string tableName) { return ResolveTableName(tableName); }

        public string M() { return BuildWhereClause(); }

        public string n() { return GetOrderByClause(); }

        public string i() { return BuildGroupByClause(); }

        public string k() { return BuildHavingClause(); }

        public string MY() { return GetTableNameFilter(); }

        public bool Mg() { return IsDeferredMode(); }

        public SqlCollection<SqlTable> MO() { return GetTables(); }

        public ItemList<int> Me() { return GetDeferredIndexes(); }

        public SqlStatement Mn() { return GetStatement(); }

        /// <summary>The columns an UPDATE sets to NULL, comma-separated.</summary>
        public string M(SqlStatement update) { return ColumnsWhere(update, true); }

        /// <summary>The columns an UPDATE sets to an empty string, comma-separated.</summary>
        public string c(SqlStatement update) { return ColumnsWhere(update, false); }

        /// <summary>
        /// Only columns with a value expression count. With isNull true it picks values that
        /// evaluate to NULL; with false, non-null values whose text is empty. For SET A = NULL, B =
        /// '', C = 'x' this gives "A" and "B".
        /// </summary>
        private static string ColumnsWhere(SqlStatement update, bool isNull)
        {
            TextBuilder names = new TextBuilder();
            SqlCollection<SqlColumn> columns = update.GetColumns();
            // A null column list gives an empty string.
            for (int i = 0; columns != null && i < columns.Size(); i++)
            {
                SqlColumn column = columns.Get(i);
                SqlExpression value = column.GetValueExpr();
                if (value == null) continue;
                SqlValue evaluated = value.Evaluate();
                bool matches = isNull ? evaluated.IsNull() : !evaluated.IsNull() && evaluated.GetValueAsString("") == "";
                if (matches)
                {
                    // Names are joined by a bare comma with no spaces, e.g. "A,B".
                    if (names.x() > 0) names.du(",");
                    names.du(column.GetColumnName());
                }
            }
            return names.ToString();
        }
    }
}
