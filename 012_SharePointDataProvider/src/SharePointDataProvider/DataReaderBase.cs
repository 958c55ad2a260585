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

        /// <summary>The reader's parameters, in order.</summary>
        protected readonly System.Collections.Generic.List<ParameterDescriptor> parameters = new System.Collections.Generic.List<ParameterDescriptor>();

        /// <summary>The number of parameters.</summary>
        protected int Hm()
        {
            return parameters.Count;
        }

        /// <summary>The parameter at index.</summary>
        protected ParameterDescriptor am(int index)
        {
            return parameters[index];
        }

        /// <summary>The parameter values of the statement the reader runs.</summary>
        protected StatementBuilder d(object options)
        {
            return new StatementBuilder(parameters.ConvertAll(p => (TypedValue)p));
        }

        protected abstract void Prepare(ExecutionContext executionContext);

        protected abstract ColumnInfo[] GetColumns();

        protected abstract IResultSet ExecuteReader(DataRow row);

        protected abstract TypedValue ReadValue(IResultSet resultSet, int ordinal);
    }
}
