namespace SalesforceConnector
{
    /// <summary>
    /// How a passthrough SOQL query reports its rows: only a count (W), or the output columns
    /// given (x).
    /// </summary>
    internal class PassthroughOptions
    {
        private readonly CommandContext context;
        private bool countOnly;
        private string[] outputColumns = new string[0];

        public PassthroughOptions(CommandContext context)
        {
            this.context = context;
        }

        public void W() { countOnly = true; }

        public void x(string[] columns) { outputColumns = columns; }

        public bool IsCountOnly() { return countOnly; }

        public string[] OutputColumns() { return outputColumns; }
    }
}
