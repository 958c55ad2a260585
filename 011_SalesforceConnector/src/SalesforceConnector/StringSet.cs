namespace SalesforceConnector
{
    /// <summary>
    /// A set of names in any letter case.
    /// </summary>
    internal class StringSet : System.Collections.Generic.HashSet<string>
    {
        public StringSet() : base(System.StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
