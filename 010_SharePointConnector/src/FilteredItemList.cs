/*
 * Builds a list of remote file entries and drops the entries rejected by include and exclude
 * filter criteria. Add decides for each item: when filtering is disabled, or item.X() is false,
 * the item is stored unchanged. Otherwise the item is kept only if it matches no exclude criterion
 * and does match the include criteria. Matches walks a criterion list, testing name patterns and
 * date comparisons, then combines the two results differently for include and exclude lists.
 * AddRange sends every item through Add, so bulk copies are filtered the same way.
 */
using System;

namespace SharePointConnector {
	internal class FilteredItemList<TItem> : StringList<RemoteFileInfo> {
		private readonly StringList<FilterCriterion> includeFilters;
		private readonly StringList<FilterCriterion> excludeFilters;
		private readonly bool filteringEnabled;

		public FilteredItemList(StringList<FilterCriterion> includeFilters, StringList<FilterCriterion> excludeFilters, bool filteringEnabled) {
			this.includeFilters = includeFilters;
			this.excludeFilters = excludeFilters;
			this.filteringEnabled = filteringEnabled;
		}
		/// <summary>
		/// Adds an object to this list.
		/// </summary>
		/// <param name="item">The object to be added.</param>
		public override void Add(RemoteFileInfo item) {
			bool addDirectly = !filteringEnabled || !item.X();
			if (!addDirectly) {
				// Exclude lists use requireAll false and include lists use true. A null or empty
				// include list makes Matches return false, so every item that reaches this check
				// is rejected.
				bool rejected = Matches(item, excludeFilters, false) || !Matches(item, includeFilters, true);
				if (!rejected) {
					base.Add(item);
				}
			} else {
				base.Add(item);
			}
		}
		/// <summary>
		/// Copies the other objects to this list.
		/// </summary>
		public void AddRange(StringList<RemoteFileInfo> items) {
			// Each item goes through Add rather than base.Add, so copied entries are filtered too.
			for (int index = 0; index < items.QG(); index++) {
				Add(items.Cf(index));
			}
		}
		/// <summary>
		/// Name criteria are OR-ed, so any single hit sets nameMatches. Date criteria are AND-ed
		/// into datesMatch, which starts true.
		/// </summary>
		private bool Matches(RemoteFileInfo item, StringList<FilterCriterion> criteria, bool requireAll) {
			if (criteria == null || criteria.QG() == 0) {
				return false;
			}
			bool datesMatch = true;
			bool hasDateCriteria = false;
			bool nameMatches = false;
			ItemEnumerator<FilterCriterion> enumerator = criteria.c();
			try {
				while (enumerator.MoveNext()) {
					FilterCriterion criterion = enumerator.Current;
					if (criterion.IsPattern) {
						DateTimeValue itemDate = null;
						hasDateCriteria = true;
						// A date criterion whose FieldName starts with neither prefix, or an item
						// whose date is -1, leaves itemDate null and datesMatch unchanged, yet it
						// still counts as a date criterion.
						if (criterion.FieldName.StartsWith("CreatedDate") && item.a() != -1L) {
							itemDate = DateTimeValue.P(item.a(), true);
						} else if (criterion.FieldName.StartsWith("ModifiedDate") && item.b() != -1L) {
							itemDate = DateTimeValue.P(item.b(), true);
						}
						if (itemDate != null) {
							EvdeFen.Sql.ComparisonType comparison = criterion.Comparison;
							DateTimeValue limit = (DateTimeValue)criterion.Value;
							if (comparison == EvdeFen.Sql.ComparisonType.BIGGER_EQUAL) {
								datesMatch &= itemDate.c(limit) >= 0;
							} else if (comparison == EvdeFen.Sql.ComparisonType.BIGGER) {
								// BIGGER requires c to return exactly 1, not just any positive
								// value.
								datesMatch &= itemDate.c(limit) == 1;
							} else if (comparison == EvdeFen.Sql.ComparisonType.SMALLER) {
								datesMatch &= itemDate.c(limit) < 0;
							} else if (comparison == EvdeFen.Sql.ComparisonType.SMALLER_EQUAL) {
								datesMatch &= itemDate.c(limit) <= 0;
							}
						}
					} else {
						string pattern = (string)criterion.Value;
						// NOEXT matches a name that contains no dot at all, for example README.
						if (StringUtil.EqualsIgnoreCase(pattern, "NOEXT")) {
							nameMatches |= item.I().IndexOf('.') == -1;
						}
						if (StringUtil.SY(pattern, item.I())) {
							nameMatches = true;
						}
						// Turns a bare extension into a wildcard: ".txt" and "txt" both become
						// "*.txt", while "*abc" is kept as it is.
						string extensionPattern = pattern;
						if (extensionPattern != null && extensionPattern.Length > 0) {
							char first = extensionPattern[0];
							if (first == '.') {
								extensionPattern = string.Concat("*", extensionPattern);
							} else if (first != '*') {
								extensionPattern = string.Concat("*.", extensionPattern);
							}
						}
						if (StringUtil.SY(extensionPattern, item.I())) {
							nameMatches = true;
						}
					}
				}
			} finally {
				// The enumerator is disposed even when a cast of criterion.Value inside the loop
				// throws.
				if (enumerator != null) {
					((System.IDisposable)enumerator).Dispose();
				}
			}
			if (!hasDateCriteria) {
				return nameMatches;
			}
			// Example: an exclude list holding only a date criterion for a date the item lacks
			// leaves nameMatches false and datesMatch true, so the OR returns true and the item is
			// rejected. An include list needs both parts to hold.
			if (requireAll) {
				return nameMatches && datesMatch;
			}
			return nameMatches || datesMatch;
		}
	}
}
