using System;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// Checks a query text (SharePointConnectionBuilder.ExecuteQuery): d() parses it, C() gives
    /// the error, if any, and R() the result item.
    /// </summary>
    internal class QueryExecutor
    {
        private Exception error;
        private readonly ConnectionParameters result = new ConnectionParameters();

        public void d(string query)
        {
            try
            {
                SqlParser parser = SqlParser.Parse(query);
                result.SetValue("statementtype", parser.GetStatement().GetType().Name);
            }
            catch (Exception ex)
            {
                error = ex;
            }
        }

        public Exception C()
        {
            return error;
        }

        public ConnectionParameters R()
        {
            return result;
        }
    }
}
