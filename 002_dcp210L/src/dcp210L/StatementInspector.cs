/*
 * Inspects a parsed SQLQuery. CheckSupported rejects unsupported statement kinds, joins, and
 * selects with ORDER BY. GetColumnsAndTable collects each selected column's name, alias and
 * expression and returns the table name. The class is also its own IQueryEvaluationResult through
 * qP, reporting no result info and null for the executable query, unsupported elements and
 * operations, and tips. The parameterless constructor leaves sqlQuery null, so the two inspection
 * methods need the SQLQuery constructor.
 */
using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace dcp210L
{
	internal class StatementInspector : jA, IQueryEvaluationResult
	{
		public StatementInspector()
		{
		}

		protected internal override IQueryEvaluationResult qP(SqlQueryStatement statement)
		{
			return this;
		}

		public ResultInfo GetResultInfo()
		{
			return ResultInfo.None;
		}

		public SQLQuery GetExecutableQuery()
		{
			return null;
		}

		public StatementInspector(SQLQuery sqlQuery)
		{
			this.sqlQuery = sqlQuery;
		}

		public void CheckSupported()
		{
			SqlStatement query = this.sqlQuery.GetQuery().GetStatement();
			// A missing statement is rejected along with any kind outside select, insert, update,
			// delete, create table and drop.
			bool unsupported = query == null || (!(query is SqlSelectStatement) && !(query is SqlInsertStatement) && !(query is SqlUpdateStatement) && !(query is SqlDeleteStatement) && !(query is SqlCreateTableStatement) && !(query is SqlDropStatement));
			if (unsupported)
			{
				throw new Exception("Only SELECT and simple UPDATE, INSERT, DELETE statements are supported");
			}
			bool isJoin = query.IsJoinQuery();
			if (isJoin)
			{
				throw new Exception("Joins are not supported");
			}
			// An ORDER BY list with zero items is accepted; only a non-empty one is rejected.
			bool hasOrderBy = query is SqlSelectStatement && ((SqlSelectStatement)query).GetOrderBy() != null && ((SqlSelectStatement)query).GetOrderBy().Size() > 0;
			if (hasOrderBy)
			{
				throw new Exception("Not supported SELECT statement");
			}
		}

		public string GetColumnsAndTable(RtR<string[]> columnNames, RtR<SqlExpression> expressions)
		{
			SqlStatement query = this.sqlQuery.GetQuery().GetStatement();
			IList<SqlColumn> columns = query.GetColumns();
			// A local list is created only when the caller passes none to collect into.
			if (expressions == null)
			{
				expressions = new RtR<SqlExpression>();
			}
			foreach (SqlColumn sqlColumn in columns)
			{
				// Each entry is a name/alias pair. The result sets read index 0 as the requested
				// name, where * means all columns.
				columnNames.Add(new string[]
				{
					sqlColumn.GetColumnName(),
					sqlColumn.GetAlias()
				});
				// Expressions are appended in the same order as the names, so both lists share
				// positions.
				expressions.Add(sqlColumn.GetExpr());
			}
			return query.GetTableName();
		}

		public DevOpsConnector.ItemList<object> GetUnsupportedElements()
		{
			return null;
		}

		public DevOpsConnector.CacheDictionary<OperationRank, DevOpsConnector.ItemList<object>> GetUnsupportedOperations()
		{
			return null;
		}

		public DevOpsConnector.CacheDictionary<object, object> GetExecutionTips()
		{
			return null;
		}

		private SQLQuery sqlQuery;
	}
}
