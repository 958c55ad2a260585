using EvdeFen.Cache;
using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// Result sets of the rows a data access holds itself: O is the sys_datatypes table (a row
    /// per data type of the database: its name, type code, largest size, create format and
    /// parameters, engine name, searchable, fixed, largest and smallest scale).
    /// </summary>
    internal static class ResultSetFactory
    {
        internal static readonly ColumnInfo[] O = new ColumnInfo[]
        {
            Column(0, "TypeName", 16),
            Column(1, "DataType", 11),
            Column(2, "ColumnSize", 11),
            Column(3, "CreateFormat", 16),
            Column(4, "CreateParameters", 16),
            Column(5, "DataTypeName", 16),
            Column(6, "IsSearchable", 3),
            Column(7, "IsFixedLength", 3),
            Column(8, "MaximumScale", 16),
            Column(9, "MinimumScale", 16),
        };

        /// <summary>The rows (each a ColumnItem of values) under the columns.</summary>
        internal static IResultSet m(ColumnInfo[] columns, ColumnItem rows)
        {
            EmptyResultSet result = new EmptyResultSet(columns);
            for (int i = 0; i < rows.J(); i++)
            {
                ColumnItem row = (ColumnItem)rows.Y(i);
                object[] values = new object[row.J()];
                for (int j = 0; j < values.Length; j++)
                    values[j] = row.Y(j);
                result.AddRow(values);
            }
            return result;
        }

        private static ColumnInfo Column(int ordinal, string name, int dataType)
        {
            return new ColumnInfo(ordinal, null, null, "sys_datatypes", name, dataType, 0, 0, 0, 0, false, false, false, true, true, false, false, null, null, null);
        }
    }
}
