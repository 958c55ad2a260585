/*
 * Keeps sets of columns known to be equal. AddEquivalence merges sets as equalities arrive, and
 * RemoveTrivialGroups drops sets with fewer than two members. FindEquivalentColumn locates the set
 * holding a given column and returns another member that belongs to a given table.
 */
using System;
using System.Collections.Generic;

namespace DevOpsConnector {

internal class EquivalenceGroups : ItemList<HashSet<ColumnRef>> {

	/// <summary>
	/// If equivalent is already in a set, column joins it, merging column's own set into it when it
	/// has one. Otherwise a new set holds column and equivalent together.
	/// </summary>
	public void AddEquivalence(ColumnRef column, ColumnRef equivalent) {
		HashSet<ColumnRef> target = null;
		ItemEnumerator<HashSet<ColumnRef>> iterator = GetIterator();
		try {
			while (iterator.MoveNext()) {
				HashSet<ColumnRef> group = iterator.get_Current();
				if (group.Contains(equivalent)) {
					target = group;
					break;
				}
			}
		} finally {
			if (iterator != null) {
				((IDisposable)iterator).Dispose();
			}
		}
		if (target != null) {
			HashSet<ColumnRef> existing = null;
			ItemEnumerator<HashSet<ColumnRef>> iterator2 = GetIterator();
			try {
				while (iterator2.MoveNext()) {
					HashSet<ColumnRef> group = iterator2.get_Current();
					if (group.Contains(column)) {
						existing = group;
						break;
					}
				}
			} finally {
				if (iterator2 != null) {
					((IDisposable)iterator2).Dispose();
				}
			}
			// Example: with sets {A,B} and {C,D}, AddEquivalence(C, A) finds target {A,B} and
			// existing {C,D}. It copies C and D into the target and removes {C,D}, leaving
			// {A,B,C,D}.
			if (existing != null && existing != target) {
				foreach (ColumnRef item in existing) {
					target.Add(item);
				}
				this.Remove(existing);
			}
			else {
				target.Add(column);
			}
		}
		else {
			HashSet<ColumnRef> group = new HashSet<ColumnRef>();
			group.Add(column);
			group.Add(equivalent);
			Add(group);
		}
	}

	/// <summary>
	/// Matches the column by name and table alias, both ignoring case. The break leaves only the
	/// inner loop, so the scan goes on, and if several sets hold a match the last one wins. From
	/// that set it returns the first other member, in set order, whose table alias equals the
	/// table's alias, or null.
	/// </summary>
	public IBoundary FindEquivalentColumn(IBoundary boundary, EvdeFen.Sql.SqlTable table) {
		HashSet<ColumnRef> found = null;
		IBoundary match = null;
		ItemEnumerator<HashSet<ColumnRef>> iterator = GetIterator();
		try {
			while (iterator.MoveNext()) {
				HashSet<ColumnRef> group = iterator.get_Current();
				foreach (ColumnRef item in group) {
					IBoundary candidate = ((BoundaryAccessor<IBoundary>)item).y();
					bool matches = StringHelpers.EqualsIgnoreCase(candidate.oB(), boundary.oB()) && StringHelpers.EqualsIgnoreCase(candidate.oi().GetAlias(), boundary.oi().GetAlias());
					if (!matches) {
						continue;
					}
					found = group;
					match = candidate;
					break;
				}
			}
		} finally {
			if (iterator != null) {
				((IDisposable)iterator).Dispose();
			}
		}
		if (found == null) {
			return null;
		}
		foreach (ColumnRef item in found) {
			IBoundary candidate = ((BoundaryAccessor<IBoundary>)item).y();
			// The matched entry is compared by reference, so it is not itself returned.
			if (match == candidate) {
				continue;
			}
			if (StringHelpers.EqualsIgnoreCase(candidate.oi().GetAlias(), table.GetAlias())) {
				return candidate;
			}
		}
		return null;
	}

	/// <summary>
	/// Sets are collected first and removed after the scan, so the list is not changed while it is
	/// being enumerated.
	/// </summary>
	public void RemoveTrivialGroups() {
		ItemList<HashSet<ColumnRef>> trivial = null;
		ItemEnumerator<HashSet<ColumnRef>> iterator = GetIterator();
		try {
			while (iterator.MoveNext()) {
				HashSet<ColumnRef> group = iterator.get_Current();
				if (group.Count >= 2) {
					continue;
				}
				if (trivial == null) {
					trivial = new ItemList<HashSet<ColumnRef>>();
				}
				trivial.Add(group);
			}
		} finally {
			if (iterator != null) {
				((IDisposable)iterator).Dispose();
			}
		}
		if (trivial != null) {
			ItemEnumerator<HashSet<ColumnRef>> iterator2 = trivial.GetIterator();
			try {
				while (iterator2.MoveNext()) {
					HashSet<ColumnRef> group = iterator2.get_Current();
					this.Remove(group);
				}
			} finally {
				if (iterator2 != null) {
					((IDisposable)iterator2).Dispose();
				}
			}
		}
	}
}

}
