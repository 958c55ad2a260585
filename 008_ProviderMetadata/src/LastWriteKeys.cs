namespace ProviderMetadata
{
    /// <summary>
    /// The keys that the last write of a context generated: L records the command, its target,
    /// the key items (one ConnectionSettings per row: key column and value) and the rows
    /// changed; t is the target that L was last given.
    /// </summary>
    internal class LastWriteKeys
    {
        private CommandBase command;
        private string target;
        private ExpressionList<ConnectionSettings> keys = new ExpressionList<ConnectionSettings>();
        private int rowsAffected;

        public void L(CommandBase lastCommand, string lastTarget, ExpressionList<ConnectionSettings> generatedKeys, int count)
        {
            command = lastCommand;
            target = lastTarget;
            keys = generatedKeys;
            rowsAffected = count;
        }

        public string t()
        {
            return target;
        }
    }
}
