/*
 * Base for the normalization rules: it keeps the option naming the rule and the metadata handed to
 * rewriters. Process calls Apply only when the subclass's IsApplicable accepts the statement.
 */
using EvdeFen.Sql;
namespace DevOpsConnector
{
	internal abstract class NormalizationRule
	{
		protected internal readonly NormalizationOptions option;
		protected internal readonly IDataMetadata metadata;
		protected internal abstract void Apply(SqlStatement statement);
		protected internal abstract bool IsApplicable(SqlStatement statement);
		protected internal NormalizationRule(NormalizationOptions option, IDataMetadata metadata)
		{
			this.option = option;
			this.metadata = metadata;
		}
		public void Process(SqlStatement statement)
		{
			if (!this.IsApplicable(statement))
			{
				return;
			}
			this.Apply(statement);
		}
		/// <summary>
		/// True only for a SqlQueryStatement with a nonzero column count and a non-null table, so a
		/// query with three columns and no table gives false.
		/// </summary>
		protected internal static bool IsQueryWithColumnsAndTable(SqlStatement statement)
		{
			bool result;
			if (!(statement is SqlQueryStatement))
			{
				result = false;
				return result;
			}
			bool flag = true;
			if (statement.GetColumns().Size() == 0)
			{
				flag = false;
			}
			if (statement.GetTable() == null)
			{
				flag = false;
			}
			result = flag;
			return result;
		}
		public NormalizationOptions GetOption()
		{
			return this.option;
		}
	}
}
