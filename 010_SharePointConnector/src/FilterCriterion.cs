/*
 * Holds one filter condition for FilteredItemList: a field name, a comparison, a value and the
 * IsPattern flag.
 */
using System;
using EvdeFen.Sql;

namespace SharePointConnector {
	internal class FilterCriterion {
		public bool IsPattern = false;
		public object Value = null;
		public ComparisonType Comparison = ComparisonType.NONE;
		public string FieldName = null;
	}
}
