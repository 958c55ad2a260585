using EvdeFen.Sql;

namespace DevOpsConnector {
	// The other half of FilteredDataAccess (FilteredDataAccess.cs).
	internal partial class FilteredDataAccess {
		/// <summary>
		/// The access the filtered statements go on to, when the filter is made before it.
		/// </summary>
		internal void SetNext(IDataAccess next) {
			_next = next;
		}

		/// <summary>
		/// How a query with filters on several values is run: passed on as it is, or split into one
		/// query per value (static or dynamic result sets), over IN lists or over plain criteria.
		/// </summary>
		internal enum FilterKind {
			Pass,
			MultipleFilterStaticRSIn,
			MultipleFilterStaticRSOnlyCriteria,
			MultipleFilterDynamicRSIn,
			MultipleFilterDynamicRSOnlyCriteria
		}
	}
}
