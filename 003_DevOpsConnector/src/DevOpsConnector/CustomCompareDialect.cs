/*
 * Picks a custom comparison operator for the SQL tokenizer from the operators listed in the shared
 * connector settings.
 */
namespace DevOpsConnector
{
    internal class CustomCompareDialect : EvdeFen.Sql.Dialect
    {
        public override string GetCustomCompareOp(EvdeFen.Sql.SqlTokenizer tokenizer)
        {
            string[] operators = AzureDevOpsSettings.sharedOptions.GetConfigAsStringArray(EvdeFen.Sql.DbOptions.SQLDialectCustomCompareOp);
            if (operators != null)
            {
                // The token from LookaheadToken2 is compared with each configured operator; the
                // first match is returned, and null means none matched or none are configured.
                EvdeFen.Sql.SqlToken token = tokenizer.LookaheadToken2();
                foreach (string compareOp in operators)
                {
                    if (token.Equals(compareOp))
                    {
                        return compareOp;
                    }
                }
            }
            return null;
        }
    }
}
