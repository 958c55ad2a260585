using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// A table of the connection's schema, by its name and columns (SchemaReader.F).
    /// </summary>
    internal class SchemaTable
    {
        public SchemaTable(string name, ColumnInfo[] columns)
        {
            Name = name;
            Columns = columns;
        }

        public string Name { get; private set; }

        public ColumnInfo[] Columns { get; private set; }
    }
}
