/*
 * Holds a table name, a SqlTable built from it and a query text. These are set either directly or
 * by parsing a command whose verb is followed by a table identifier and a query token.
 */
using System;
namespace EvdeFen.Sql
{
    public class SqlMemoryQueryStatement : SqlStatement
    {
        private string Query;

        public SqlMemoryQueryStatement(string table, string text, Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            tableName = table;
            this.table = new SqlTable(tableName);
            Query = text;
        }

        public SqlMemoryQueryStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(dialectProcessor)
        {

            tokenizer.NextToken(); //generic
            // The table name must come from an identifier token. The query is then the single
            // token after it, and the remaining tokens go to the base options parser.
            tableName = tokenizer.NextIdentifier().Value;
            this.table = new SqlTable(tableName);
            Query = tokenizer.NextToken().Value;

            base.ParseOptions(tokenizer);

        }

        private SqlMemoryQueryStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
        }

        public string GetQuery()
        {
            return Query;
        }

        public override Object Clone()
        {
            // Clone goes through the private constructor and Copy, which adds the query text to
            // whatever base.Copy transfers.
            SqlMemoryQueryStatement copy = new SqlMemoryQueryStatement(null);
            copy.Copy(this);
            return copy;
        }

        protected override void Copy(SqlStatement obj)
        {
            base.Copy(obj);
            SqlMemoryQueryStatement anotherMemoryQuerySelectStatement = (SqlMemoryQueryStatement)obj;
            Query = anotherMemoryQuerySelectStatement.Query;
        }

        public override void Accept(ISqlQueryVisitor visitor)
        {
        }
    }
}
