/*
 * Uses a DistinctCandidateVisitor walk to decide whether the rule applies, then calls R on a
 * WildcardExpander built around a DistinctRewriter.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class DistinctRule : NormalizationRule
	{
		private IList<Exception> errors;
		public DistinctRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.Distinct, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			StatementVisitor visitor = new DistinctRewriter(null, this.errors);
			visitor = new WildcardExpander(visitor, this.errors, true);
			visitor.R((SqlQueryStatement)statement, this.metadata);
		}
		protected internal override bool IsApplicable(SqlStatement statement)
		{
			DistinctCandidateVisitor candidateVisitor = new DistinctCandidateVisitor();
			try
			{
				statement.Accept(candidateVisitor);
			}
			catch (Exception value)
			{
				this.errors.Add(value);
			}
			// If Accept throws, the exception is recorded and b() is still read from the visitor
			// as it stood, so the outcome is not forced to false.
			return candidateVisitor.b();
		}
	}
}
