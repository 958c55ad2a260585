/*
 * Translates a parsed SQL filter into SQL-style condition text through the column mapping in
 * Mapping. BuildCondition walks AND/OR/NOT trees and carries an invert flag, so a NOT is pushed
 * down to the comparisons by De Morgan's rules. BuildCriteria writes each comparison as internal
 * column name, operator and value, and BuildValues quotes and escapes the value. Untranslatable
 * pieces go to postConditions, and ToString returns null when nothing translates or a
 * DataAccessException occurs.
 */
using EvdeFen.Sql;
using System;
using System.Linq;

namespace DevOpsConnector
{
	//----------------------------------------------------------------------------------
	//
	//

	internal class WhereClauseBuilder
	{
		protected internal readonly ColumnGroup Mapping;

		private readonly SqlExpression criExpr;
		private ItemList<PendingCriterion> postConditions;

		protected internal virtual string BuildCondition(SqlExpression criExpr, bool invert)
		{
			SqlTextBuilder extFilterStr = new SqlTextBuilder();

			if (criExpr is SqlCondition)
			{
				SqlCondition condition = (SqlCondition) criExpr;
				extFilterStr.Uj("(");

				string left = this.BuildCondition(condition.GetLeft(), invert);
				string right = this.BuildCondition(condition.GetRight(), invert);

				SqlLogicalOperator Op = condition.GetLogicOp();
				// Under NOT, AND and OR swap, and GetOperatorText inverts the comparisons, so NOT
				// (a = 1 AND b < 2) becomes (a <> 1 OR b >= 2).
				if (invert && Op != SqlLogicalOperator.Unknown)
				{
					Op = Op == SqlLogicalOperator.And ? SqlLogicalOperator.Or : SqlLogicalOperator.And;
				}

				// An AND keeps its translatable side alone, because that only widens the match. An
				// OR with an untranslatable side gives null for the whole group.
				if (Op == SqlLogicalOperator.And)
				{
					if (left == null && right == null)
					{
						return null;
					}

					if (left == null)
					{
						extFilterStr.Uj(right);
					}
					else if (right == null)
					{
						extFilterStr.Uj(left);
					}
					else
					{
						extFilterStr.Uj(left).Uj(" AND ").Uj(right);
					}
				}
				else if (Op == SqlLogicalOperator.Or)
				{
					if (left == null || right == null)
					{
						return null;
					}
					extFilterStr.Uj(left).Uj(" OR ").Uj(right);
				}
				else
				{
					return null;
				}

				extFilterStr.Uj(")");
			}
			else if (criExpr is SqlConditionNot)
			{
				// NOT adds no text of its own; it flips invert for its subtree, so a double NOT
				// cancels out.
				string COND = this.BuildCondition(((SqlConditionNot) criExpr).GetCondition(), !invert);

				if (COND != null)
				{
					extFilterStr.Uj(COND);
				}
			}
			else if (criExpr is SqlCriteria)
			{
				SqlTextBuilder CRI = this.BuildCriteria((SqlCriteria) criExpr, invert);
				if (CRI != null)
				{
					extFilterStr.Uj(CRI);
				}
				else
				{
					postConditions.Add(new PendingCriterion(criExpr, OperationRank.Where));
				}
			}
			else // SqlSelectField
			{
				postConditions.Add(new PendingCriterion(criExpr, OperationRank.Where));
			}

			return extFilterStr.L() == 0 ? null : extFilterStr.ToString();
		}

		protected internal virtual SqlTextBuilder BuildCriteria(SqlCriteria criExpr, bool invert)
		{
			SqlTextBuilder criConds = new SqlTextBuilder();
			ComparisonType cpOp = criExpr.GetOperator();

			// A comparison type GetOperatorText doesn't handle gives null here, and the criterion
			// ends up in postConditions.
			string sign = GetOperatorText(cpOp, invert);
			if (sign != null)
			{
				ColumnDescriptor colInfo = new ColumnDescriptor();
				ColumnDescriptor valInfo = new ColumnDescriptor();

				if (ColumnLister.W(criExpr, colInfo, valInfo, Mapping, cpOp, ""))
				{
					string colName = colInfo.GetColumnInfo().GetExtraInfo("other:internalname");
					string valueStr = BuildValues(valInfo, colInfo.GetColumnInfo());

					criConds.Uj(colName).Uj(" ").Uj(sign);
					// IS and IS_NOT carry no value, as in Title IS NULL, so valueStr is built but
					// not appended.
					if (cpOp != ComparisonType.IS && cpOp != ComparisonType.IS_NOT)
					{
						criConds.Uj(" ").Uj(valueStr);
					}
				}
			}

			return criConds.L() == 0 ? null : criConds;
		}

		// Output : '30000.0000'
		protected internal virtual string BuildValues(ColumnDescriptor valInfo, ColumnInfo col)
		{
			SqlTextBuilder values = new SqlTextBuilder();
			ItemList<string> valList = valInfo.GetNames();
			// Types 16, 6 and 5 are wrapped in single quotes with inner quotes doubled, and types
			// 5 and 6 go through NormalizeText first. An IN list is comma-separated in
			// parentheses, as in ('A','B').
			bool gQuot = NeedsQuotes(col);
			bool geoOffsetFilter = IsDecimalType(col);

			if (valList == null)
			{
				string val = geoOffsetFilter ? NormalizeText(valInfo.GetName()) : valInfo.GetName();
				values.Uj(gQuot ? "'" : "").Uj(gQuot ? EscapeQuotes(val) : val).Uj(gQuot ? "'" : "");
			}
			else // FilterOperator is IN or NOT_IN
			{
				values.Uj("(");

				for (int i = 0; i < valList.GetCount(); i++)
				{
					string val1 = geoOffsetFilter ? NormalizeText(valList.ItemAt(i)) : valList.ItemAt(i);

					if (i != 0)
					{
						values.Uj(",");
					}

					values.Uj(gQuot ? "'" : "").Uj(gQuot ? EscapeQuotes(val1) : val1).Uj(gQuot ? "'" : "");
				}
				values.Uj(")");
			}

			return values.ToString();
		}

		private static string EscapeQuotes(string value)
		{
			// Doubling keeps a value such as it's as one literal: 'it''s'.
			return value == null ? null : value.Replace("'", "''");
		}

		public override string ToString()
		{
			try
			{
				return BuildCondition(criExpr, false);
			}
			catch (DataAccessException)
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the SQL operator for a comparison, or its negation when invert is true. For
		/// example, BIGGER gives &gt; or &lt;=, and IN gives IN or NOT IN. Any other comparison
		/// type gives null.
		/// </summary>
		protected internal static string GetOperatorText(ComparisonType cpType, bool invert)
		{
			if (cpType == ComparisonType.EQUAL)
			{
				return invert ? "<>" : "=";
			}

			if (cpType == ComparisonType.NOT_EQUAL)
			{
				return invert ? "=" : "<>";
			}

			if (cpType == ComparisonType.SMALLER_EQUAL)
			{
				return invert ? ">" : "<=";
			}

			if (cpType == ComparisonType.SMALLER)
			{
				return invert ? ">=" : "<";
			}

			if (cpType == ComparisonType.BIGGER_EQUAL)
			{
				return invert ? "<" : ">=";
			}

			if (cpType == ComparisonType.BIGGER)
			{
				return invert ? "<=" : ">";
			}

			if (cpType == ComparisonType.IS)
			{
				return invert ? "IS NOT NULL" : "IS NULL";
			}

			if (cpType == ComparisonType.IS_NOT)
			{
				return invert ? "IS NULL" : "IS NOT NULL";
			}

			if (cpType == ComparisonType.IN)
			{
				return invert ? "NOT IN" : "IN";
			}

			if (cpType == ComparisonType.NOT_IN)
			{
				return invert ? "IN" : "NOT IN";
			}

			return null;
		}

		protected internal static bool NeedsQuotes(ColumnInfo ci)
		{
			var nonNumTypes = new[] {16, 6, 5};
			return nonNumTypes.Contains(ci.GetDataType());
		}

		protected internal static string NormalizeText(string input)
		{
			IntervalValue dt = IntervalValue.O(input, false, true);
			return dt.VA("");
		}

		protected internal static bool IsDecimalType(ColumnInfo ci)
		{
			var validType = new[] {5, 6};
			return validType.Contains(ci.GetDataType());
		}
	}
}
