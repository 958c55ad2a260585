/*
 * Pairs a data type name with its factor strings, stored as given and returned by getters.
 */
namespace EvdeFen.Sql
{
	public class DataTypeDefinition
	{
        private string _dataType;
        private string[] _factors;

		public DataTypeDefinition(string dataType, string[] factors)
		{
            _dataType = dataType;
            _factors = factors;
		}


        public string GetDataType()
        {
            return _dataType;
        }

        /// <summary>
        /// Returns the stored array itself, so element changes made by a caller show up here too.
        /// </summary>
        public string[] GetFactors()
        {
            return _factors;
        }
	}
}
