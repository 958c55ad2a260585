using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>
	/// Base of the query evaluation (QueryEvaluationRules): which parts of a query the service evaluates. dcw is the
	/// query's OData builder and x the table's columns; eZ tells whether the service can take the
	/// criteria (else the data access reads their columns too and tests each row itself), ej
	/// whether a selected column can be asked of the service.
	/// </summary>
	internal class QueryEvaluationBase {
		public ODataQueryBuilder dcw;
		public cos210O.Wt x;
		protected internal virtual EvdeFen.Sql.IQueryEvaluationResult eS(EvdeFen.Sql.SqlQueryStatement statement) {
			return default(EvdeFen.Sql.IQueryEvaluationResult);
		}

		/// <summary>Criteria made of comparisons joined by AND, OR and NOT can go to the service; sub-queries cannot.</summary>
		protected internal virtual bool eZ(EvdeFen.Sql.SqlExpression expression) {
			if (expression is SqlCondition) {
				return eZ(((SqlCondition)expression).GetLeft()) && eZ(((SqlCondition)expression).GetRight());
			}
			if (expression is SqlConditionNot) {
				return eZ(((SqlConditionNot)expression).GetCondition());
			}
			return expression is SqlCriteria;
		}

		/// <summary>A column of the table can be asked of the service.</summary>
		protected internal virtual bool ej(EvdeFen.Sql.SqlColumn column) {
			return x != null && x.f(column.GetColumnName());
		}

		/// <summary>Whether the service can take the criteria of the statement.</summary>
		internal bool ServerEvaluates(SqlQueryStatement statement) {
			eS(statement);
			return statement.GetCriteria() == null || eZ(statement.GetCriteria());
		}
	}
}
