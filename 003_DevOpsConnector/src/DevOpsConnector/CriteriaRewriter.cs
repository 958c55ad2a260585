/*
 * Rewrites or inspects the comparison nodes of a parsed SQL condition while SqlModifier walks it,
 * in one of two modes picked by the constructor. In collection mode each column comparison is
 * recorded as a ColumnCondition in the supplied dictionary, keyed by the lowercased column name,
 * and the tree is left unchanged. In replacement mode an IN comparison on the configured column is
 * swapped for a freshly parsed condition built from the replacement values. QueryRewriterBase uses
 * collection mode to gather conditions and replacement mode to produce one split query per value.
 */
using System;
using EvdeFen.Sql;
namespace DevOpsConnector
{
	internal sealed class CriteriaRewriter : SqlModifier
	{
		public CriteriaRewriter(CacheDictionary<string, ColumnCondition> T)
		{
			this.conditions = T;
		}

		/// <summary>
		/// Replacement mode. When size &gt; 0, values is pasted verbatim inside IN (...), so it
		/// must already be SQL list text such as 'A','B'. Otherwise it is treated as one literal
		/// and its single quotes are doubled.
		/// </summary>
		public CriteriaRewriter(string column, string values, int size)
		{
			this.columnName = column;
			this.replacementValues = values;
			this.limit = size;
		}

		protected override SqlConditionNode Visit(SqlConditionNode sortNode)
		{
			bool flag = sortNode is SqlCriteria;
			SqlConditionNode result;
			if (flag)
			{
				SqlCriteria sqlCriteria = (SqlCriteria)sortNode;
				ComparisonType @operator = sqlCriteria.GetOperator();
				string text = null;
				string text2 = null;
				// Three shapes are recognised: a column compared with a non-list on the right, the
				// mirror of that, or a column on the left with a list on the right. For the list
				// shape the value is kept only when ColumnLister.T yields exactly one entry, so x
				// IN ('a') records a while x IN ('a','b') records a null value.
				bool flag2 = sqlCriteria.GetLeft() is SqlGeneralColumn && !(sqlCriteria.GetRight() is SqlExpressionList);
				SqlExpression right;
				if (flag2)
				{
					text = ((SqlGeneralColumn)sqlCriteria.GetLeft()).GetColumnName();
					right = sqlCriteria.GetRight();
					text2 = right.Evaluate().GetValueAsString((string)null);
				}
				else
				{
					bool flag3 = sqlCriteria.GetRight() is SqlGeneralColumn && !(sqlCriteria.GetLeft() is SqlExpressionList);
					if (flag3)
					{
						text = ((SqlGeneralColumn)sqlCriteria.GetRight()).GetColumnName();
						right = sqlCriteria.GetLeft();
						text2 = right.Evaluate().GetValueAsString((string)null);
					}
					else
					{
						bool flag4 = sqlCriteria.GetLeft() is SqlGeneralColumn && sqlCriteria.GetRight() is SqlExpressionList;
						if (flag4)
						{
							text = ((SqlGeneralColumn)sqlCriteria.GetLeft()).GetColumnName();
							ItemList<string> values = new ItemList<string>();
							ColumnLister.T(sqlCriteria, values, text, -1);
							bool flag5 = values.GetCount() == 1;
							if (flag5)
							{
								text2 = (string)values.ItemAt(0);
							}
						}
					}
				}
				// A non-null dictionary selects collection mode: the comparison is recorded and
				// the node falls through to the base visitor unchanged.
				bool flag6 = this.conditions != null;
				if (flag6)
				{
					bool flag7 = text != null;
					if (flag7)
					{
						ColumnCondition condition = new ColumnCondition();
						condition.O(text);
						condition.a(text2);
						condition.c(@operator);
						this.conditions.c(text.ToLower(), condition);
					}
				}
				else
				{
					bool flag8 = @operator == ComparisonType.IN && StringUtil.yr(text, this.columnName);
					if (flag8)
					{
						bool flag9 = this.limit > 0;
						if (flag9)
						{
							// The replacement is obtained by parsing a throwaway SELECT and taking
							// its WHERE tree. With column State, values 'A','B' and limit 3 this
							// parses select * from t where [State] IN ('A','B').
							result = SqlParser.Parse(string.Concat(new string[]
							{
								"select * from t where [",
								this.columnName,
								"] IN (",
								this.replacementValues,
								")"
							})).GetSelect().GetCriteria();
							return result;
						}
						// With column State, value O'Neil and limit 0 this parses select * from t
						// where [State]='O''Neil'. A replaced node is returned at once, so its
						// children are not visited.
						result = SqlParser.Parse(string.Concat(new string[]
						{
							"select * from t where [",
							this.columnName,
							"]='",
							(this.replacementValues == null) ? null : this.replacementValues.Replace("'", "''"),
							"'"
						})).GetSelect().GetCriteria();
						return result;
					}
				}
			}
			result = base.Visit(sortNode);
			return result;
		}

		private string columnName;

		private string replacementValues;

		private int limit;

		private CacheDictionary<string, ColumnCondition> conditions;
	}
}
