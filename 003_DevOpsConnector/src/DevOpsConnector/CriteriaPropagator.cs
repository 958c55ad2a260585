/*
 * Builds column equivalence sets from the criteria of the given tables, unless
 * ExecutionModel.Verbose is set; in that case nothing is built and GetEquivalences returns null.
 * For each table, source.S yields a map from key columns to disjunctions. Each key column is
 * registered, and every EQUAL condition linking it to another column that is not M() joins the two
 * in one EquivalenceGroups set. Singleton sets are then removed, the sets are printed when tracing
 * is on, and an empty result is stored as null.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;

namespace DevOpsConnector {

internal class CriteriaPropagator : ItemList<ColumnKeyMap> {

	private EquivalenceGroups equivalences;

	public CriteriaPropagator(ItemList<EvdeFen.Sql.SqlTable> tables, ConditionSource source, ExpressionScope scope) {
		Propagate(tables, source, scope);
	}

	private void Propagate(ItemList<EvdeFen.Sql.SqlTable> tables, ConditionSource source, ExpressionScope scope) {
		if (!ExecutionModel.Verbose) {
			EquivalenceGroups groups = null;
			ItemEnumerator<EvdeFen.Sql.SqlTable> iterator = tables.GetIterator();
			try {
				while (iterator.MoveNext()) {
					EvdeFen.Sql.SqlTable table = iterator.get_Current();
					ColumnKeyMap keyMap = source.S(table, -1, ComparisonKind.Normalize, scope);
					if (keyMap == null) {
						continue;
					}
					foreach (ColumnRef column in keyMap.Keys) {
						if (groups == null) {
							groups = new EquivalenceGroups();
						}
						// Registers the key column on its own so it has a set even without equal
						// partners; such singleton sets are removed after the scan.
						groups.AddEquivalence(column, column);
						CriteriaDisjunction disjunction = keyMap.op(column);
						ItemEnumerator<ConditionGroup> groupIterator = disjunction.GetIterator();
						try {
							while (groupIterator.MoveNext()) {
								ConditionGroup group = groupIterator.get_Current();
								ItemEnumerator<Condition> conditionIterator = group.GetIterator();
								try {
									while (conditionIterator.MoveNext()) {
										Condition condition = conditionIterator.get_Current();
										ColumnRef other = condition.J();
										if (other.M()) {
											continue;
										}
										// Only EQUAL links columns; a condition comparing the key
										// column with itself (a returns 0) adds nothing.
										bool skip = !((object)condition.F()).Equals(EvdeFen.Sql.ComparisonType.EQUAL) || column.a(other) == 0;
										if (!skip) {
											groups.AddEquivalence(other, column);
										}
									}
								} finally {
									if (conditionIterator != null) {
										((IDisposable)conditionIterator).Dispose();
									}
								}
							}
						} finally {
							if (groupIterator != null) {
								((IDisposable)groupIterator).Dispose();
							}
						}
					}
				}
			} finally {
				if (iterator != null) {
					((IDisposable)iterator).Dispose();
				}
			}
			if (groups != null) {
				groups.RemoveTrivialGroups();
				if (ExecutionModel.TraceEnabled) {
					if (groups.GetCount() > 0) {
						Console.Out.WriteLine("ON criteria propagation (equal source columns) -->>");
					}
					ItemEnumerator<HashSet<ColumnRef>> setIterator = groups.GetIterator();
					try {
						while (setIterator.MoveNext()) {
							HashSet<ColumnRef> set = setIterator.get_Current();
							SqlTextBuilder text = new SqlTextBuilder();
							foreach (ColumnRef item in set) {
								text.Uj(item.E()).Uj(".").Uj(((BoundaryAccessor<IBoundary>)item).y().oB()).Uj(" : ");
							}
							Console.Out.WriteLine((object)text);
						}
					} finally {
						if (setIterator != null) {
							((IDisposable)setIterator).Dispose();
						}
					}
				}
			}
			// Callers get null rather than an empty group list.
			this.equivalences = (groups == null || groups.GetCount() == 0) ? null : groups;
		}
	}

	public EquivalenceGroups GetEquivalences() {
		return this.equivalences;
	}
}

}
