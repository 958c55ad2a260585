/*
 * Captures a load command as the single token that follows its verb, and leaves any remaining
 * options to the base class parser.
 */
using System;

namespace EvdeFen.Sql
{
	/// <summary>The class is use to interpret predefined queries, Generics and load from memory.
	///  </summary>
	
	public class SqlLoadMemoryQueryStatement : SqlStatement
	{
		private string query;

		public SqlLoadMemoryQueryStatement(string text, Dialect dialectProcessor)
			: base(dialectProcessor)
		{
			query = text;
		}

		public SqlLoadMemoryQueryStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
			: base(dialectProcessor)
		{

			tokenizer.NextToken(); //LOAD
			// The query is exactly one token's Value, and whatever follows it is handed to
			// ParseOptions.
			query = tokenizer.NextToken().Value;

			base.ParseOptions(tokenizer);

		}

		/// <summary>
		/// This constructor is used only by Clone, which fills the new object through Copy.
		/// </summary>
		private SqlLoadMemoryQueryStatement(Dialect dialectProcessor)
			: base(dialectProcessor)
		{
		}

		public override void Accept(ISqlQueryVisitor visitor)
		{
		}

		public string GetQuery()
		{
			return query;
		}

		public override Object Clone()
		{
			SqlLoadMemoryQueryStatement copy = new SqlLoadMemoryQueryStatement(null);
			copy.Copy(this);

			return copy;
		}
		protected override void Copy(SqlStatement obj)
		{
			base.Copy(obj);
			SqlLoadMemoryQueryStatement anotherMemoryQuerySelectStatement = (SqlLoadMemoryQueryStatement)obj;
			query = anotherMemoryQuerySelectStatement.query;
		}
	}

}
