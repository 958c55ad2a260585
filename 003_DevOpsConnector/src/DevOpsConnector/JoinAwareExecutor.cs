/*
 * Base for executors that decide whether a query over a table and its joins can be handled, using
 * a QueryBuilder set up by the subclass. CanExecute takes a lock on the instance, clears LastError
 * and calls the base check. The sK override builds a column context from the main table and every
 * join table, calls BuildContext and loads the statement into Parser. Errors inside sK are stored
 * rather than thrown, and CanExecute rethrows them after the base call, still under the lock. The
 * per-criterion, order and column checks all return false when Parser is null or throws.
 */
using System;
using System.Threading;
using EvdeFen.Sql;
namespace DevOpsConnector
{
	internal abstract class JoinAwareExecutor : SqlExecutorBaseAlt
	{
		public abstract void BuildContext();

		public override IQueryEvaluationResult CanExecute(SQLQuery q)
		{
			bool flag = false;
			IQueryEvaluationResult result;
			try
			{
				// The ref flag records whether the lock was actually taken, so the finally block
				// releases it only in that case.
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
		/// Runs the context setup and stores any failure in LastError, then always returns base.sK.
		/// A join table whose context cannot be merged is silently skipped, so the other tables
		/// still contribute.
		/// </summary>
		protected internal override IQueryEvaluationResult sK(SqlQueryStatement q)
		{
			try
			{
				this.Context = ColumnLister.QI(this.blg, q.GetTableName());
				SqlCollection<SqlJoin> joins = this.blh.GetQuery().GetSelect().GetJoins();
				SqlCollectionEnum<SqlJoin> enumerator = joins.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						SqlJoin join = enumerator.Current;
						string tableName = join.GetTableName();
						try
						{
							this.Context.X(ColumnLister.QI(this.blg, tableName));
						}
						catch (Exception)
						{
						}
					}
				}
				finally
				{
					bool flag = enumerator != null;
					if (flag)
					{
						enumerator.Dispose();
					}
				}
				// BuildContext runs after all join contexts are merged and before Parser is used.
				// The subclass must have assigned Parser by then, or the next call throws and the
				// error lands in LastError.
				this.BuildContext();
				this.Parser.QD(this.Context);
				this.Parser.Qo(StatementType.SELECT);
				this.Parser.Qr(q.GetTableName());
				this.Parser.QX(q);
			}
			catch (Exception ex)
			{
				this.LastError = ex;
			}
			return base.sK(q);
		}

		protected internal override bool so(SqlExpression Exp)
		{
			bool flag = this.Parser == null;
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				bool flag2;
				try
				{
					flag2 = this.Parser.T(Exp, null, false);
				}
				catch (Exception)
				{
					flag2 = false;
				}
				bool flag3 = !flag2;
				if (flag3)
				{
					// When a WHERE expression is rejected, pending items of the Where rank are
					// handed back through PruneByRank.
					this.PruneByRank(OperationRank.Where);
				}
				result = flag2;
			}
			return result;
		}

		protected internal override bool sY(SqlOrderSpec sqlSpec)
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
					// An order item is accepted only when both the base check and Parser.Ai agree;
					// any exception counts as rejection.
					bool flag2 = base.sY(sqlSpec);
					if (flag2)
					{
						return this.Parser.Ai(sqlSpec);
					}
				}
				catch (Exception)
				{
					return false;
				}
				result = false;
			}
			return result;
		}

		protected internal override bool sW(SqlColumn column)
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
					bool flag2 = base.sW(column);
					if (flag2)
					{
						return this.Parser.v(column);
					}
				}
				catch (Exception)
				{
					return false;
				}
				result = false;
			}
			return result;
		}

		/// <summary>
		/// For each pending item of the given rank, an IN-list or IN-subquery criterion is replaced
		/// by its right-hand side before being passed to pp. Other items are passed to pp as they
		/// are.
		/// </summary>
		protected internal void PruneByRank(OperationRank operationRank)
		{
			ItemEnumerator<PendingCriterion> iterator = this.Parser.L().GetIterator();
			try
			{
				while (iterator.MoveNext())
				{
					PendingCriterion pending = iterator.get_Current();
					bool flag = pending.Rank == operationRank;
					if (flag)
					{
						bool flag2 = pending.Target is SqlCriteria;
						if (flag2)
						{
							SqlCriteria sqlCriteria = (SqlCriteria)pending.Target;
							bool flag3 = sqlCriteria is SqlConditionInSelect || sqlCriteria.GetRight() is SqlExpressionList;
							if (flag3)
							{
								pending.Target = sqlCriteria.GetRight();
							}
						}
						this.pp(pending.Target, operationRank);
					}
				}
			}
			finally
			{
				bool flag4 = iterator != null;
				if (flag4)
				{
					iterator.Dispose();
				}
			}
		}

		protected JoinAwareExecutor()
		{
		}

		protected internal QueryBuilder Parser;

		protected internal ColumnGroup Context;

		protected internal Exception LastError;
	}

}
