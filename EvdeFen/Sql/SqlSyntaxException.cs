namespace EvdeFen.Sql
{
    /// <summary>
    /// A statement that does not follow the grammar; carries the position in the text where
    /// reading stopped.
    /// </summary>
    public class SqlSyntaxException : DataAccessException
    {
        private readonly int position;

        public SqlSyntaxException(string message, int position)
            : base("MalformedSQL", message)
        {
            this.position = position;
        }

        public int GetPosition()
        {
            return position;
        }
    }
}
