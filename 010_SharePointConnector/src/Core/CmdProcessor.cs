namespace SharePointConnector
{
    /// <summary>
    /// A configuration command given to RESTConnection.Config: "name=value" pairs separated by
    /// semicolons, each set as a connection property. It returns the values the properties hold
    /// afterwards.
    /// </summary>
    internal class CmdProcessor
    {
        private readonly string config;

        public CmdProcessor(string config)
        {
            this.config = config ?? "";
        }

        public string Run(ConnectionInfo connection)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            foreach (string pair in config.Split(';'))
            {
                int eq = pair.IndexOf('=');
                string name = (eq < 0 ? pair : pair.Substring(0, eq)).Trim();
                if (name.Length == 0)
                {
                    continue;
                }
                if (eq >= 0)
                {
                    connection.SetConnectionProperty(name.ToLowerInvariant(), pair.Substring(eq + 1).Trim());
                }
                result.Append(name).Append('=').Append(connection.GetConnectionProperty(name)).Append(';');
            }
            return result.ToString();
        }
    }
}
