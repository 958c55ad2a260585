/*
 * Parses a kill command into the identifier of the query to stop, and carries that identifier
 * through cloning.
 */
using System;
namespace EvdeFen.Sql
{
	public class SqlKillStatement : SqlStatement
	{
		private string _queryId;

		public SqlKillStatement(Dialect dialectProcessor)
			: base(dialectProcessor)
		{
		}

		public string GetQueryId()
		{
			return _queryId;
		}

		public override void Accept(ISqlQueryVisitor visitor)
		{
		}

		public SqlKillStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
			: base(dialectProcessor)
		{

			tokenizer.NextToken();//kill
			SqlToken token = tokenizer.NextToken();
			// Both forms are accepted. For KILL QUERY 42 the identifier is the token after QUERY,
			// and for KILL 42 it is the token right after the verb, giving "42" either way.
			if (token.Equals("QUERY"))
				_queryId = tokenizer.NextToken().Value;
			else
				_queryId = token.Value;
		}

		public override object Clone()
		{
			SqlKillStatement copy = new SqlKillStatement(null);
			copy.Copy(this);

			return copy;

		}

		protected override void Copy(SqlStatement obj)
		{
			base.Copy(obj);
			SqlKillStatement msqlKillStatement = (SqlKillStatement)obj;
			_queryId = msqlKillStatement._queryId;
		}

	}

}
