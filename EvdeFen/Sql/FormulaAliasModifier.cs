namespace EvdeFen.Sql
{
    /// <summary>
    /// The FormulaAlias normalization: a function in a select list that has no alias is named
    /// after its function (COUNT(*) becomes COUNT(*) AS COUNT), so its result column has a plain
    /// name; FixUniqueAlias then numbers repeats.
    /// </summary>
    public class FormulaAliasModifier : SqlModifier
    {
        protected override SqlColumn Visit(SqlColumn column)
        {
            SqlColumn visited = base.Visit(column);
            if (_clause == CLAUSE_TYPE.COLUMNS && visited is SqlFormulaColumn && !visited.HasAlias())
            {
                visited.SetAlias(visited.GetColumnName());
            }
            return visited;
        }
    }
}
