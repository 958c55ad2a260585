namespace EvdeFen.Sql
{
	/// <summary>Class used to represent an SQL INSERT statement.
	/// Provides accessors and mutators for the various components of an SQL INSERT statement. </summary>
	/// <seealso cref="SqlSelectStatement">SqlSelectStatement</seealso>
	/// <seealso cref="SqlDeleteStatement">SqlDeleteStatement</seealso>
	/// <seealso cref="SqlReplaceStatement">SqlReplaceStatement</seealso>
	/// <seealso cref="SqlUpdateStatement">SqlUpdateStatement</seealso>
	public class SqlInsertStatement : SqlXsertStatement
	{
		/// <summary>Constructor </summary>
		/// <param name="dialectProcessor"> dialect string </param>
		public SqlInsertStatement(Dialect dialectProcessor) : base(dialectProcessor)
		{
			// Verb is fixed here so an INSERT is told apart from other statements that share the
			// SqlXsertStatement base.
			Verb = "INSERT";
		}

		/// <summary>Constructor </summary>
		/// <param name="tokenizer"> The Tokenizer object used to parse the VALUES statement. </param>
		/// <param name="dialectProcessor"> dialect string </param>
		public SqlInsertStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
			: base(tokenizer, dialectProcessor)
		{
			Verb = "INSERT";
		}

		public override object Clone()
		{
			// The copy gets a null dialect; everything it holds comes from Copy(this), so new
			// state must be carried over in Copy.
			SqlInsertStatement copy = new SqlInsertStatement(null);
			copy.Copy(this);

			return copy;
		}
	}
}
