/*
 * One class serves four implicit-join options. The option given to the constructor picks the join
 * type of the JoinRewriter built in Apply, which then runs over queries with columns and a table.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class ImplicitJoinRule : NormalizationRule
	{
		private IList<Exception> errors;
		public ImplicitJoinRule(NormalizationOptions option, IDataMetadata metadata, IList<Exception> errors) : base(option, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			JoinRewriter rewriter = null;
			// Cross joins get a rewriter with no inner visitor. Natural, comma and inner joins
			// each wrap a new JoinCollector that shares the same error list.
			if (NormalizationOptions.ImplicitCrossJoin == this.option)
			{
				rewriter = new JoinRewriter(null, this.errors, JoinType.CROSS);
			}
			else
			{
				if (NormalizationOptions.ImplicitNaturalJoin == this.option)
				{
					rewriter = new JoinRewriter(new JoinCollector(null, this.errors), this.errors, JoinType.NATURAL);
				}
				else
				{
					if (NormalizationOptions.ImplicitCommaJoin == this.option)
					{
						rewriter = new JoinRewriter(new JoinCollector(null, this.errors), this.errors, JoinType.COMMA);
					}
					else
					{
						if (NormalizationOptions.ImplicitInnerJoin == this.option)
						{
							rewriter = new JoinRewriter(new JoinCollector(null, this.errors), this.errors, JoinType.INNER);
						}
					}
				}
			}
			// Any other option leaves rewriter null, and the statement is left untouched.
			if (rewriter == null)
			{
				return;
			}
			rewriter.R((SqlQueryStatement)statement, this.metadata);
		}
		protected internal override bool IsApplicable(SqlStatement statement)
		{
			return NormalizationRule.IsQueryWithColumnsAndTable(statement);
		}
	}
}
