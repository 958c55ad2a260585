/*
 * Holds, for one column, a list of condition groups. BuildSqlCriteria reads the list as an OR of
 * groups, where each group is an AND of its conditions. ReduceGroups, UnionWith and JoinWith each
 * build a new disjunction by reducing every group with J(kind). ReduceGroups and JoinWith also
 * pass each group through F with the column under Normalize. UnionWith concatenates the two lists,
 * while JoinWith pairs every group of this list with every group of the other. ReduceGroups,
 * UnionWith and FilterUnmatched return null as soon as one group reduces to null, so callers must
 * handle a null disjunction.
 */
using System;

namespace DevOpsConnector {

internal class CriteriaDisjunction : ItemList<ConditionGroup> {

	public ColumnRef Column;

	/// <summary>
	/// Starts with no groups; ReduceGroups and JoinWith use it and add groups only after they pass
	/// reduction.
	/// </summary>
	private CriteriaDisjunction(ColumnRef column) {
		Column = column;
	}

	public CriteriaDisjunction(ColumnRef column, ConditionGroup group) {
		this.Column = column;
		Add(group);
	}

	public ColumnRef GetColumn() {
		return Column;
	}

	/// <summary>
	/// True only when the condition's J() column equals Column and its operator is EQUAL,
	/// BIGGER_EQUAL, BIGGER, SMALLER_EQUAL or SMALLER; a condition on another column, or with any
	/// other comparison type, gives false.
	/// </summary>
	private bool IsColumnComparison(Condition condition) {
		bool result;
		bool sameColumn = Column.Equals((object)condition.J());
		if (!sameColumn) {
			result = false;
		}
		else {
			switch (condition.F()) {
				case EvdeFen.Sql.ComparisonType.EQUAL:
				case EvdeFen.Sql.ComparisonType.BIGGER_EQUAL:
				case EvdeFen.Sql.ComparisonType.BIGGER:
				case EvdeFen.Sql.ComparisonType.SMALLER_EQUAL:
				case EvdeFen.Sql.ComparisonType.SMALLER:
					result = true;
					break;
				default:
					result = false;
					break;
			}
		}
		return result;
	}

	/// <summary>
	/// Reduces each group with J(kind) and, under Normalize, also with F on this column. A null
	/// from J abandons the whole result, while a null from F drops just that group. Groups that
	/// reduce to zero conditions are not added, but the result is still created, so a non-null
	/// empty disjunction can come back.
	/// </summary>
	private CriteriaDisjunction ReduceGroups(ComparisonKind kind, ExpressionScope scope, ExecutionContext context) {
		CriteriaDisjunction result = null;
		ItemEnumerator<ConditionGroup> iterator = GetIterator();
		try {
			while (iterator.MoveNext()) {
				ConditionGroup group = iterator.get_Current();
				ConditionGroup reduced = group.J(kind);
				if (reduced == null) {
					return null;
				}
				if (reduced != null) {
					if (kind == ComparisonKind.Normalize) {
						reduced = reduced.F(GetColumn(), scope, context);
					}
					if (reduced != null) {
						if (result == null) {
							result = new CriteriaDisjunction(GetColumn());
						}
						if (reduced.GetCount() > 0) {
							result.Add(reduced);
						}
					}
				}
				// Example: the first group reduces to an empty group, so result exists with count
				// 0; if F then returns null for the second group, result is reset to null, and a
				// later group can create it again.
				if (!(reduced != null || result == null || result.GetCount() != 0)) {
					result = null;
				}
			}
		} finally {
			if (iterator != null) {
				((IDisposable)iterator).Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// With no other list this is ReduceGroups. Otherwise it concatenates the J(kind)-reduced
	/// groups of this list and then those of other, without the Normalize step; any group reducing
	/// to null returns null for the whole union.
	/// </summary>
	public CriteriaDisjunction UnionWith(CriteriaDisjunction other, ComparisonKind kind, ExpressionScope scope, ExecutionContext context) {
		if (other == null) {
			return this.ReduceGroups(kind, scope, context);
		}
		CriteriaDisjunction result = null;
		ItemEnumerator<ConditionGroup> iterator = GetIterator();
		try {
			while (iterator.MoveNext()) {
				ConditionGroup group = iterator.get_Current();
				ConditionGroup reduced = group.J(kind);
				if (reduced == null) {
					return null;
				}
				if (result == null) {
					result = new CriteriaDisjunction(GetColumn(), reduced);
				}
				else {
					result.Add(reduced);
				}
			}
		} finally {
			if (iterator != null) {
				((IDisposable)iterator).Dispose();
			}
		}
		ItemEnumerator<ConditionGroup> otherIterator = other.GetIterator();
		try {
			while (otherIterator.MoveNext()) {
				ConditionGroup group = otherIterator.get_Current();
				ConditionGroup reduced = group.J(kind);
				if (reduced == null) {
					return null;
				}
				if (result == null) {
					result = new CriteriaDisjunction(GetColumn(), reduced);
				}
				else {
					result.Add(reduced);
				}
			}
		} finally {
			if (otherIterator != null) {
				((IDisposable)otherIterator).Dispose();
			}
		}
		// result stays null only when neither list has a group, which this check rejects.
		AssertHelper.Check(!(result == null), "wrong disjunction");
		return result;
	}

	/// <summary>
	/// Cross product: with this = {a},{b} and other = {c}, the pairs give groups {a,c} and {b,c}.
	/// For each pair both sides are reduced; if one side reduces to null the other side is used
	/// alone, and if both do the pair is skipped. The right group's conditions are added into the
	/// reduced left group object, then the Normalize and empty-group rules of ReduceGroups apply.
	/// </summary>
	public CriteriaDisjunction JoinWith(CriteriaDisjunction other, ComparisonKind kind, ExpressionScope scope, ExecutionContext context) {
		if (other == null) {
			return this.ReduceGroups(kind, scope, context);
		}
		CriteriaDisjunction result = null;
		ItemEnumerator<ConditionGroup> iterator = GetIterator();
		try {
			while (iterator.MoveNext()) {
				ConditionGroup left = iterator.get_Current();
				ItemEnumerator<ConditionGroup> otherIterator = other.GetIterator();
				try {
					while (otherIterator.MoveNext()) {
						ConditionGroup right = otherIterator.get_Current();
						// Reduction sits inside the inner loop, so each left group is reduced
						// again for every right group.
						ConditionGroup leftReduced = left.J(kind);
						ConditionGroup rightReduced = right.J(kind);
						ConditionGroup combined;
						if (leftReduced == null) {
							combined = rightReduced;
						}
						else if (rightReduced == null) {
							combined = leftReduced;
						}
						else {
							combined = leftReduced;
							ItemEnumerator<Condition> conditionIterator = rightReduced.GetIterator();
							try {
								while (conditionIterator.MoveNext()) {
									Condition condition = conditionIterator.get_Current();
									combined.Add(condition);
								}
							} finally {
								if (conditionIterator != null) {
									((IDisposable)conditionIterator).Dispose();
								}
							}
						}
						if (combined != null) {
							if (kind == ComparisonKind.Normalize) {
								combined = combined.F(GetColumn(), scope, context);
							}
							if (combined != null) {
								if (result == null) {
									result = new CriteriaDisjunction(GetColumn());
								}
								if (combined.GetCount() > 0) {
									result.Add(combined);
								}
							}
						}
						if (!(combined != null || result == null || result.GetCount() != 0)) {
							result = null;
						}
					}
				} finally {
					if (otherIterator != null) {
						((IDisposable)otherIterator).Dispose();
					}
				}
			}
		} finally {
			if (iterator != null) {
				((IDisposable)iterator).Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Compares through Column.a, treating a zero result as the same column.
	/// </summary>
	public bool IsSameColumn(CriteriaDisjunction other) {
		return Column.a(other.Column) == 0;
	}

	/// <summary>
	/// Collects, group by group, the conditions that IsColumnComparison rejects. If any group has
	/// none left, or its remainder reduces to null with J(kind), the whole result is null. The
	/// reduced form is only that null test; the unreduced remainder is what gets added.
	/// </summary>
	public CriteriaDisjunction FilterUnmatched(ComparisonKind kind) {
		CriteriaDisjunction result = null;
		ItemEnumerator<ConditionGroup> iterator = GetIterator();
		try {
			while (iterator.MoveNext()) {
				ConditionGroup group = iterator.get_Current();
				ConditionGroup unmatched = null;
				ItemEnumerator<Condition> conditionIterator = group.GetIterator();
				try {
					while (conditionIterator.MoveNext()) {
						Condition condition = conditionIterator.get_Current();
						if (this.IsColumnComparison(condition)) {
							continue;
						}
						if (unmatched == null) {
							unmatched = new ConditionGroup();
						}
						unmatched.Add(condition);
					}
				} finally {
					if (conditionIterator != null) {
						((IDisposable)conditionIterator).Dispose();
					}
				}
				if (unmatched == null) {
					return null;
				}
				ConditionGroup reduced = unmatched.J(kind);
				if (reduced == null) {
					return null;
				}
				if (result == null) {
					result = new CriteriaDisjunction(GetColumn(), unmatched);
					continue;
				}
				result.Add(unmatched);
			}
		} finally {
			if (iterator != null) {
				((IDisposable)iterator).Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Conditions in a group are chained left to right with And, and groups with Or, each condition
	/// comparing the column expression with the condition's value. Example: groups {x&gt;1, x&lt;5}
	/// and {x=9} give ((x&gt;1 AND x&lt;5) OR x=9). A condition without a value makes the result
	/// null.
	/// </summary>
	public string BuildSqlCriteria() {
		EvdeFen.Sql.SqlExpression columnExpression = ((BoundaryAccessor<IBoundary>)GetColumn()).y().oQ();
		EvdeFen.Sql.SqlConditionNode condition = null;
		EvdeFen.Sql.SqlConditionNode disjunction = null;
		ItemEnumerator<ConditionGroup> iterator = GetIterator();
		try {
			while (iterator.MoveNext()) {
				ConditionGroup group = iterator.get_Current();
				EvdeFen.Sql.SqlConditionNode conjunction = null;
				ItemEnumerator<Condition> conditionIterator = group.GetIterator();
				try {
					while (conditionIterator.MoveNext()) {
						Condition item = conditionIterator.get_Current();
						EvdeFen.Sql.SqlExpression value = item.b();
						if (value == null) {
							return null;
						}
						condition = new EvdeFen.Sql.SqlCriteria(columnExpression, item.F(), value);
						if (conjunction == null) {
							conjunction = condition;
							continue;
						}
						condition = new EvdeFen.Sql.SqlCondition(conjunction, EvdeFen.Sql.SqlLogicalOperator.And, condition);
						conjunction = condition;
					}
				} finally {
					if (conditionIterator != null) {
						((IDisposable)conditionIterator).Dispose();
					}
				}
				// A group with no conditions is checked on its own conjunction, so an empty group
				// in any position yields no filter.
				if (conjunction == null) {
					return null;
				}
				if (disjunction == null) {
					// condition here is the last node built for this group, which is its whole
					// conjunction.
					disjunction = condition;
					continue;
				}
				condition = new EvdeFen.Sql.SqlCondition(disjunction, EvdeFen.Sql.SqlLogicalOperator.Or, condition);
				disjunction = condition;
			}
		} finally {
			if (iterator != null) {
				((IDisposable)iterator).Dispose();
			}
		}
		// condition is null only when there were no groups.
		return (condition == null) ? null : EvdeFen.Sql.SqlBuilder.CreateBuilder().BuildCriteria(condition);
	}

	/// <summary>
	/// True when there are no groups or every group has zero conditions.
	/// </summary>
	public bool IsEmpty() {
		ItemEnumerator<ConditionGroup> iterator = GetIterator();
		try {
			while (iterator.MoveNext()) {
				ConditionGroup group = iterator.get_Current();
				if (group.GetCount() > 0) {
					return false;
				}
			}
		} finally {
			if (iterator != null) {
				((IDisposable)iterator).Dispose();
			}
		}
		return true;
	}
}

}
