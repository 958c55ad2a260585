/*
 * Single-table counterpart of JoinAwareExecutor. CanExecute locks the instance, clears LastError
 * and runs the base evaluation. EvaluateStatement builds the column context for the statement's
 * table, lets the subclass finish it through PrepareContext and loads the statement into Parser,
 * storing any exception for CanExecute to rethrow. IsCriteriaSupported delegates to Parser and
 * treats a null Parser or an exception as unsupported.
 */
using System;
using System.Threading;
using EvdeFen.Sql;
namespace DevOpsConnector
{
	internal abstract class QueryExecutorBase : QueryEvaluator
	{
		public abstract void PrepareContext();

		public override IQueryEvaluationResult CanExecute(SQLQuery q)
		{
			bool flag = false;
			IQueryEvaluationResult result;
			try
			{
				Monitor.Enter(this, ref flag);
				this.LastError = null;
				IQueryEvaluationResult queryEvaluationResult = base.CanExecute(q);
				bool flag2 = this.LastError != null;
				if (flag2)
				{
					throw this.LastError;
				}
				result = queryEvaluationResult;
			}
			finally
			{
				bool flag3 = flag;
				if (flag3)
				{
					Monitor.Exit(this);
				}
			}
			return result;
		}

		/// <summary>
		/// Failures are stored rather than thrown so that base.EvaluateStatement still runs;
		/// CanExecute rethrows the stored error afterwards.
		/// </summary>
		protected internal override IQueryEvaluationResult EvaluateStatement(SqlQueryStatement sqlQuery)
		{
			try
			{
				this.Context = ColumnLister.QI(this.Connection, sqlQuery.GetTableName());
				this.PrepareContext();
				this.Parser.QD(this.Context);
				this.Parser.Qo(StatementType.SELECT);
				this.Parser.Qr(sqlQuery.GetTableName());
				this.Parser.QX(sqlQuery);
			}
			catch (Exception ex)
			{
				this.LastError = ex;
			}
			return base.EvaluateStatement(sqlQuery);
		}

		protected internal override bool IsCriteriaSupported(SqlExpression withClause)
		{
			bool flag = this.Parser == null;
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				try
				{
					result = this.Parser.T(withClause, null, false);
				}
				catch (Exception)
				{
					result = false;
				}
			}
			return result;
		}

		protected QueryExecutorBase()
		{
		}

		protected internal QueryBuilder Parser;

		protected internal ColumnGroup Context;

		protected internal Exception LastError;
	}
}
