namespace EvdeFen.Sql
{
    /// <summary>
    /// UPSERT: an INSERT that updates the row when its key already exists.
    /// </summary>
    public class SqlUpsertStatement : SqlXsertStatement
    {
        public SqlUpsertStatement(Dialect dialectProcessor)
            : base(dialectProcessor)
        {
            Verb = "UPSERT";
        }

        public SqlUpsertStatement(SqlTokenizer tokenizer, Dialect dialectProcessor)
            : base(tokenizer, dialectProcessor)
        {
            Verb = "UPSERT";
        }

        public override object Clone()
        {
            SqlUpsertStatement copy = new SqlUpsertStatement(null);
            copy.Copy(this);
            return copy;
        }
    }
}
