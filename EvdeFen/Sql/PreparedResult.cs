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
