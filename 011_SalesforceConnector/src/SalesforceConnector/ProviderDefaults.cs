namespace SalesforceConnector
{
    /// <summary>
    /// The fixed names of the provider: the data source, catalog and schema it reports, and the
    /// value parsing settings.
    /// </summary>
    internal class ProviderDefaults
    {
        public const string SERVER = "Salesforce";

        public static readonly ProviderDefaults Instance = new ProviderDefaults();

        public readonly string Catalog = "CData";
        public readonly string Schema = "Salesforce";
        public readonly ParserSettings Parser = new ParserSettings();
    }
}
