namespace SalesforceConnector
{
    /// <summary>
    /// The JSON value kinds by the names the request builders use: g a string, C a boolean,
    /// apv null.
    /// </summary>
    internal static class JsonFieldType<T>
    {
        public static readonly JsonToken g = JsonToken.String;
        public static readonly JsonToken C = JsonToken.Boolean;
        public static readonly JsonToken apv = JsonToken.Null;
    }
}
