using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// Base of a table-valued function: its parameters, its columns and the reader it runs per row.
    /// </summary>
    internal abstract class DataReaderBase
    {
        private readonly string name;
        private readonly ParameterDescriptor descriptor;

        protected DataReaderBase(string name, ParameterDescriptor descriptor)
        {
            this.name = name;
            this.descriptor = descriptor;
        }

        protected abstract void Prepare(ExecutionContext executionContext);

        protected abstract ColumnInfo[] GetColumns();

        protected abstract IResultSet ExecuteReader(DataRow row);

        protected abstract TypedValue ReadValue(IResultSet resultSet, int ordinal);
    }
}
