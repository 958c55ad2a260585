using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// The execution a reader is prepared for: kk() its statement, whose Un() gives the
    /// statement's parameters.
    /// </summary>
    internal class ExecutionContext
    {
        private readonly ExecutionStatement statement;

        public ExecutionContext(QueryParameterCollection parameters)
        {
            statement = new ExecutionStatement(parameters);
        }

        public ExecutionStatement kk()
        {
            return statement;
        }

        internal sealed class ExecutionStatement
        {
            private readonly QueryParameterCollection parameters;

            public ExecutionStatement(QueryParameterCollection parameters)
            {
                this.parameters = parameters;
            }

            public QueryParameterCollection Un()
            {
                return parameters;
            }
        }
    }
}
