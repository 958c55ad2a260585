namespace System.Data.CData.Salesforce
{
  /// <summary>
  /// The error the provider's ADO.NET classes throw, with the code the service gave.
  /// </summary>
  public class SalesforceException : System.Data.Common.DbException
  {
    private readonly string code;

    public SalesforceException(string code, string message, Exception inner) : base(message, inner)
    {
      this.code = code;
    }

    public string Code { get { return code; } }
  }
}
