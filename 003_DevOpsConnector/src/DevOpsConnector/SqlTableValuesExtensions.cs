using EvdeFen.Sql;

namespace DevOpsConnector
{
    /// <summary>
    /// What the part reads from a table-valued function (its SqlTableValues): the column names a VALUES
    /// list declares. The parser keeps none, so the list takes its columns from the values.
    /// </summary>
    internal static class SqlTableValuesExtensions
    {
        public static SqlCollection<SqlExpression> GetColumns(this SqlFormulaColumn values)
        {
            return null;
        }
    }
}
