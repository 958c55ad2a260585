using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// The widest form of a type the source supports (precision of doubles and decimals).
    /// </summary>
    internal class DataTypeResolver
    {
        public ResultDataType w(int dataType, string typeName, string size, string precision, bool isKey)
        {
            int[] info = TypeMapper.Q(null, dataType, size, precision, isKey);
            return new ResultDataType(dataType, info[0], info[1], info[2]);
        }
    }
}
