/*
 * Turns a parsed SQL filter into Lucene query text through the column mapping in FieldMapping.
 * BuildQuery walks AND/OR trees and wraps each group in parentheses. BuildCriterion writes one
 * comparison as field:value using the column's other:internalname, and BuildValueText formats the
 * value, with range syntax for date comparisons. Comparisons that cannot be expressed are added to
 * postConditions instead. ToString returns null when nothing translates or a DataAccessException
 * occurs.
 */
using EvdeFen.Sql;
using System;

namespace DevOpsConnector
{
	//----------------------------------------------------------------------------------
	//
	//

	internal class LuceneQueryBuilder
	{
		protected internal readonly ColumnGroup FieldMapping;

		private readonly SqlExpression criExpr;
		private ItemList<PendingCriterion> postConditions;

		protected internal virtual string BuildQuery(SqlExpression criExpr)
		{
			SqlTextBuilder extFilterStr = new SqlTextBuilder();

			if (criExpr is SqlCondition)
			{
				SqlCondition condition = (SqlCondition) criExpr;
				extFilterStr.Uj("(");

				string left = this.BuildQuery(condition.GetLeft());
				string right = this.BuildQuery(condition.GetRight());

				// Dropping one side of an AND only widens the match, so the translatable side is
				// kept on its own. Dropping a side of an OR would lose rows, so any null side
				// makes the whole OR null. For example, if only a = 1 translates, (a = 1 AND b >
				// 2) yields that single term in parentheses.
				SqlLogicalOperator logicOp = condition.GetLogicOp();

				if (logicOp == SqlLogicalOperator.And)
				{
					if (left == null && right == null)
					{
						return null;
					}
					else if (left == null)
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
				else if (logicOp == SqlLogicalOperator.Or)
				{
					if (left == null || right == null)
					{
						return null;
					}

					extFilterStr.Uj(left).Uj(" OR ").Uj(right);
				}
				else
				{
					// Any other logical operator gives null, so the whole group is left out of the
					// query.
					return null;
				}

				extFilterStr.Uj(")");
			}
			else if (criExpr is SqlCriteria)
			{
				SqlTextBuilder CRITERIA = this.BuildCriterion((SqlCriteria) criExpr);
				if (CRITERIA != null)
				{
					extFilterStr.Uj(CRITERIA);
				}
				else
				{
					// Untranslatable comparisons and plain select fields are recorded with
					// OperationRank.Where and return null, so the parent treats them as absent.
					postConditions.Add(new PendingCriterion(criExpr, OperationRank.Where));
				}
			}
			else // SqlSelectField
			{
				postConditions.Add(new PendingCriterion(criExpr, OperationRank.Where));
			}

			return extFilterStr.L() == 0 ? null : extFilterStr.ToString();
		}

		protected internal virtual SqlTextBuilder BuildCriterion(SqlCriteria criExpr)
		{
			SqlTextBuilder criteria = new SqlTextBuilder();
			ComparisonType cpOp = criExpr.GetOperator();

			ColumnDescriptor col = new ColumnDescriptor();
			ColumnDescriptor val = new ColumnDescriptor();

			if (ColumnLister.W(criExpr, col, val, FieldMapping, cpOp, ""))
			{
				int columnType = col.GetColumnInfo().GetDataType();
				// The comparison is rejected when other:filterableinlucine marks the column as not
				// searchable, or when UsesTermMatch refuses the operator for its type. Returning
				// null then sends it to postConditions.
				bool isSearchable = StringUtil.yc(col.GetColumnInfo().GetExtraInfo("other:filterableinlucine"), true);
				if (!isSearchable || !UsesTermMatch(cpOp, columnType, col.GetColumnInfo().GetIsKey()))
				{
					return null;
				}

				string el = col.GetColumnInfo().GetExtraInfo("other:internalname");
				string val1 = BuildValueText(val, columnType, cpOp);

				// Type 16 with EQUAL is quoted as a phrase, as in State:"Active". IN lists arrive
				// already quoted from BuildValueText, as in State:("A" OR "B").
				if (columnType == 16 && cpOp == ComparisonType.EQUAL)
				{
					criteria.Uj(el).Uj(":").Uj("\"").Uj(val1).Uj("\"");
				}
				else
				{
					criteria.Uj(el).Uj(":").Uj(val1);
				}
			}

			return criteria.L() == 0 ? null : criteria;
		}

		/// <summary>
		/// For type 16 or key columns, only EQUAL, IN and IS_NOT pass. For type 6 the four range
		/// comparisons pass as well. For any other type, only EQUAL and IS_NOT pass.
		/// </summary>
		protected internal bool UsesTermMatch(ComparisonType op, int type, bool isKey)
		{
			if (type == 16 || isKey)
			{
				return op == ComparisonType.EQUAL || op == ComparisonType.IN || op == ComparisonType.IS_NOT;
			}
			else if (type == 6)
			{
				return op == ComparisonType.EQUAL || op == ComparisonType.IN || op == ComparisonType.BIGGER || op == ComparisonType.BIGGER_EQUAL || op == ComparisonType.SMALLER || op == ComparisonType.SMALLER_EQUAL || op == ComparisonType.IS_NOT;
			}
			else
			{
				return op == ComparisonType.EQUAL || op == ComparisonType.IS_NOT;
			}
		}

		protected internal string BuildValueText(ColumnDescriptor val, int type, ComparisonType op)
		{
			SqlTextBuilder valStr = new SqlTextBuilder();

			if (val.GetNames() != null) // ConditionList contains the inclusive values when the operator is IN.
			{
				// Each IN value is quoted and joined with OR. Type 6 values are first reformatted
				// by FormatDateValue with no shift.
				bool gQuot = type == 6;
				valStr.Uj("(");
				for (int i = 0; i < val.GetNames().GetCount(); i++)
				{
					string filterVal = val.GetNames().ItemAt(i);

					if (i != 0)
					{
						valStr.Uj(" OR ");
					}
					valStr.Uj("\"").Uj(gQuot ? FormatDateValue(filterVal, false, false) : filterVal).Uj("\"");
				}
				valStr.Uj(")");
			}
			else
			{
				if (type == 6) // date and datetime
				{
					string el = val.GetName();
					// Strict comparisons pass true as the last argument so the bound is shifted,
					// with plusOne choosing +1 for BIGGER and -1 for SMALLER. BIGGER_EQUAL and
					// SMALLER_EQUAL keep the bound as given. The open end is *.
					if (op == ComparisonType.BIGGER)
					{
						valStr.Uj("[").Uj(GetRangeValue(el, type, true, true)).Uj(" TO ").Uj("*]");
					}
					else if (op == ComparisonType.BIGGER_EQUAL)
					{
						valStr.Uj("[").Uj(GetRangeValue(el, type, true, false)).Uj(" TO ").Uj("*]");
					}
					else if (op == ComparisonType.SMALLER_EQUAL)
					{
						valStr.Uj("[*").Uj(" TO ").Uj(GetRangeValue(el, type, false, false)).Uj("]");
					}
					else if (op == ComparisonType.SMALLER)
					{
						valStr.Uj("[*").Uj(" TO ").Uj(GetRangeValue(el, type, false, true)).Uj("]");
					}
					else if (op == ComparisonType.EQUAL)
					{
						valStr.Uj(FormatDateValue(el, false, false));
					}
					else if (op == ComparisonType.IS_NOT)
					{
						// [* TO *] matches any document that has some value in the field.
						valStr.Uj("[* TO *]");
					}
				}
				else
				{
					if (op == ComparisonType.IS_NOT)
					{
						valStr.Uj("[* TO *]");
					}
					else
					{
						valStr.Uj(val.GetName());
					}
				}
			}

			return valStr.ToString();
		}

		public override string ToString()
		{
			try
			{
				return BuildQuery(criExpr);
			}
			catch (DataAccessException)
			{
				return null;
			}
		}

		// str: input date string
		// plusOne: determine +1 or -1 since lucene query is inclusive
		private static string GetRangeValue(string str, int datetype, bool plusOne, bool inclusive)
		{
			string result;

			if (datetype == 6) // date && timestamp
			{
				result = FormatDateValue(str, plusOne, inclusive);
			}
			else
			{
				result = str;
			}

			return result;
		}

		/// <summary>
		/// Produces a digits-only string: temp.J() unpadded, then five PadTwoDigits parts with no
		/// separators. Only when inclusive is true is temp.Z given 1 or -1, chosen by plusOne.
		/// </summary>
		private static string FormatDateValue(string str, bool plusOne, bool inclusive)
		{
			IntervalValue dt = IntervalValue.O(str, false, true);
			IntervalValue temp = dt.B();

			if (inclusive == true)
			{
				temp.Z(plusOne ? 1 : -1);
			}

			SqlTextBuilder strBldr = new SqlTextBuilder();
			strBldr.Uj(temp.J()).Uj(PadTwoDigits(temp.I())).Uj(PadTwoDigits(temp.h())).Uj(PadTwoDigits(temp.Aq())).Uj(PadTwoDigits(temp.AD())).Uj(PadTwoDigits(temp.AO()));

			String result = strBldr.ToString();
			return result;
		}

		// month, day, hour, minute, second avoid single digit
		private static string PadTwoDigits(int num)
		{
			// Only a one-character string gets a leading zero: 7 gives 07, while 12 and -5 stay
			// unchanged.
			string numStr = "" + num;
			return numStr.Length == 1 ? "0" + numStr : numStr;
		}
	}
}
