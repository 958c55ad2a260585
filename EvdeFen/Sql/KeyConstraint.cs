namespace EvdeFen.Sql
{
    /// <summary>
    /// PRIMARY KEY (columns) or UNIQUE (columns).
    /// </summary>
    public class KeyConstraint : TableConstraint
    {
        public KeyConstraint(TableConstraintType cnType, SqlCollection<SqlColumn> columns)
            : base(cnType, columns)
        {
        }
    }
}
