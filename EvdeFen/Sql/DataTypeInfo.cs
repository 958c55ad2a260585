namespace EvdeFen.Sql
{
    /// <summary>
    /// A data type a source supports: its name and DbType number.
    /// </summary>
    public class DataTypeInfo
    {
        private readonly string typeName;
        private readonly int dataType;

        public DataTypeInfo(string typeName, int dataType)
        {
            this.typeName = typeName;
            this.dataType = dataType;
        }

        public string GetTypeName()
        {
            return typeName;
        }

        public int GetDataType()
        {
            return dataType;
        }
    }
}
