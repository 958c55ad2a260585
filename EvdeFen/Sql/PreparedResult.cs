namespace EvdeFen.Sql
{
    /// <summary>
    /// What preparing a statement gives: the columns its result will have.
    /// </summary>
    public class PreparedResult
    {
        private ColumnInfo[] metadata;

        public PreparedResult()
        {
        }

        public PreparedResult(ColumnInfo[] metadata)
        {
            this.metadata = metadata;
        }

        /// <summary>
        /// Columns and the statement's parameters as the data access describes them.
        /// </summary>
        public PreparedResult(ColumnInfo[] metadata, object[] parameters)
        {
            this.metadata = metadata;
            this.parameters = parameters;
        }

        private object[] parameters;

        public ColumnInfo[] GetColumns()
        {
            return metadata;
        }

        public ColumnInfo[] GetMetadata()
        {
            return metadata;
        }

        public void SetMetadata(ColumnInfo[] metadata)
        {
            this.metadata = metadata;
        }
    }
}
