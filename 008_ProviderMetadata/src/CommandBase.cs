using EvdeFen.Sql;

namespace ProviderMetadata
{
    /// <summary>
    /// A command of the engine: one parsed statement run in a connection context. The steps are
    /// hooks that each kind of command fills in: ValidateStatement, PrefixParameterNames,
    /// Prepare, then OpenResultSet (a query) or ExecuteProcedure (a call); GetUpdateCount gives
    /// the rows changed (-1 when the command changes none).
    /// </summary>
    internal class CommandBase
    {
        private ConnectionContext context;
        private SqlParser parser;
        private int kind;

        /// <summary>The command of the parsed statement in the context, of the kind given.</summary>
        internal static CommandBase W(ConnectionContext context, SqlParser parser, int kind)
        {
            CommandBase command = new CommandBase();
            command.context = context;
            command.parser = parser;
            command.kind = kind;
            return command;
        }

        internal ConnectionContext GetContext()
        {
            return context;
        }

        internal SqlParser GetParser()
        {
            return parser;
        }

        internal int GetKind()
        {
            return kind;
        }

        protected internal virtual void ValidateStatement()
        {
        }

        protected internal virtual void PrefixParameterNames()
        {
        }

        protected internal virtual void Prepare()
        {
        }

        protected internal virtual IResultSet OpenResultSet()
        {
            return null;
        }

        protected internal virtual IResultSet ExecuteProcedure()
        {
            return null;
        }

        public virtual int GetUpdateCount()
        {
            return -1;
        }
    }
}
