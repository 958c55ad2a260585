/*
 * Static helpers that read the connection, parsed query, table info and column collection from an
 * operation context under fixed keys, and answer table and column questions from extra-info
 * attributes. Each getter casts what context.Fu returns, so a value of another type under that key
 * throws InvalidCastException. FindTable lists the connection's tables and matches on real names
 * with any leading "Draft" removed.
 */
using EvdeFen.Http;
using EvdeFen.Sql;
using EvdeFen.Tabular;

namespace cos210O {
internal class ContextAccessors {
    public static ProjectDataConnectionBase GetConnection(OperationContext context) {
        ProjectDataConnectionBase connection = (ProjectDataConnectionBase)context.Fu("connection");
        return connection;
    }
    public static SqlParser GetQuery(OperationContext context) {
        SqlParser query = (SqlParser)context.Fu("query");
        return query;
    }
    public static TableInfo GetTable(OperationContext context) {
        TableInfo table = (TableInfo)context.Fu("msp_table_info");
        return table;
    }
    public static Wt GetColumns(OperationContext context) {
        Wt columns = (Wt)context.Fu("msp_col_collection");
        return columns;
    }
    public static bool IsNavigation(TableInfo table) {
        bool isNavigation = Bc.T(table.GetExtraInfo("other:TableKind"), "navigation", true);
        return isNavigation;
    }
    public static bool IsDraft(TableInfo table) {
        bool isDraft = Bc.p(table.GetExtraInfo("other:TableRealName"), "draft", true);
        return isDraft;
    }
    public static bool IsParentKey(Wt columns, SqlColumn column) {
        bool isParentKey = Bc.GetBoolean(columns.Bd(column.GetColumnName(), "other:parentkeys"), false);
        return isParentKey;
    }
    public static string[] GetParentKeys(OperationItem item) {
        string[] keys;
        string parentKeys = item.Fj("parentkeys");
        // When Bc.EE holds for the parentkeys attribute, an empty array is returned instead of
        // calling Bc.Qa.
        if (Bc.EE(parentKeys))
        {
            keys = new string[0];
        }
        else
        {
            keys = Bc.Qa(parentKeys, ",");
        }
        return keys;
    }
    public static TableInfo FindTable(OperationContext context, string tableName) {
        ProjectDataConnectionBase connection = ContextAccessors.GetConnection(context);
        // The three name filters are all null and the flag is false in this listing call.
        DataConnectionTables tables = connection.m((string)null, (string)null, (string)null, false);
        TableInfo result = null;
        foreach (TableInfo table in tables.H())
        {
            // A missing TableRealName becomes "", so StartsWith and Replace never see null.
            string realName = Bc.Coalesce(table.GetExtraInfo("other:TableRealName"), "");
            // StartsWith is case-sensitive here, so "draftTasks" keeps its prefix. Replace removes
            // every "Draft" in the name, so "DraftTasks" becomes "Tasks".
            if (realName.StartsWith("Draft"))
            {
                realName = realName.Replace("Draft", "");
            }
            if (Bc.DY(tableName, realName))
            {
                result = table;
                // The first matching table wins, and null is returned when none match.
                break;
            }
        }
        return result;
    }
    public static gBj<string> GetColumnNames(ColumnInfo[] columns) {
        // Names come back in the same order as the columns array.
        gBj<string> names = new gBj<string>(columns.Length);
        foreach (ColumnInfo column in columns)
        {
            names.Add(column.GetColumnName());
        }
        gBj<string> result = names;
        return result;
    }
}
}
