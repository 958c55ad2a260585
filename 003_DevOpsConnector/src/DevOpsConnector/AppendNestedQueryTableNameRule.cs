/*
 * Runs a NestedQueryTableNameRewriter over queries that have columns and a table, passing it the
 * rule's metadata and the shared error list.
 */
using EvdeFen.Sql;
using System;
using System.Collections.Generic;
namespace DevOpsConnector
{
	internal sealed class AppendNestedQueryTableNameRule : NormalizationRule
	{
		private IList<Exception> errors;
		public AppendNestedQueryTableNameRule(IDataMetadata metadata, IList<Exception> errors) : base(NormalizationOptions.AppendNestedQueryTableName, metadata)
		{
			this.errors = errors;
		}
		protected internal override void Apply(SqlStatement statement)
		{
			StatementVisitor visitor = new NestedQueryTableNameRewriter(null, this.errors);
			visitor.R(statement, this.metadata);
		}
		protected internal override bool IsApplicable(SqlStatement statement)
		{
			if (!NormalizationRule.IsQueryWithColumnsAndTable(statement))
			{
				return false;
			}
			SqlQueryStatement sqlQueryStatement = (SqlQueryStatement)statement;
			// A select over exactly one table that reports IsSourceTable() is skipped, while a
			// second table, a non-source table or a non-select query makes the rule apply. The
			// type test runs first, so the cast only happens on a select.
			if (typeof(SqlSelectStatement).IsAssignableFrom(sqlQueryStatement.GetType()) && sqlQueryStatement.GetTable().IsSourceTable() && ((SqlSelectStatement)sqlQueryStatement).GetTables().Size() == 1)
			{
				return false;
			}
			return true;
		}
	}
}
