namespace SalesforceConnector
{
    /// <summary>
    /// The columns a SELECT * stands for: every column of its table.
    /// </summary>
    internal class AsteriskColumnExpander
    {
        public string[] V(IAuditContext connection, EvdeFen.Sql.SqlParser parser)
        {
            EvdeFen.Sql.ColumnInfo[] infos = connection.GetColumns(null, null, parser.GetStatement().GetTableName());
            string[] names = new string[infos.Length];
            for (int i = 0; i < infos.Length; i++) names[i] = infos[i].GetColumnName();
            return names;
        }
    }
}
