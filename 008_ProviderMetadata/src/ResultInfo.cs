namespace ProviderMetadata
{
    /// <summary>
    /// The reply to a prepare (COM_STMT_PREPARE OK): the statement id and the counts of the
    /// columns and parameters whose definitions follow.
    /// </summary>
    internal class ResultInfo
    {
        internal int statementId;
        internal int columns;
        internal int parameters;
        internal int warnings;

        /// <summary>The statement id.</summary>
        public int W() { return statementId; }

        /// <summary>The count of column definitions.</summary>
        public long h() { return columns; }

        /// <summary>The count of parameter definitions.</summary>
        public long Y() { return parameters; }
    }
}
