namespace System.Data.CData.Salesforce
{
  using System.Data.Common;

  /// <summary>
  /// A named value bound to a @name in the command text.
  /// </summary>
  public sealed class SalesforceParameter : DbParameter
  {
    public SalesforceParameter() { }

    public SalesforceParameter(string name, object value)
    {
      ParameterName = name;
      Value = value;
    }

    public override DbType DbType { get; set; }
    /// <summary>
    /// New parameters are input parameters.
    /// </summary>
    public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
    public override bool IsNullable { get; set; }
    public override string ParameterName { get; set; }
    public override int Size { get; set; }
    public override string SourceColumn { get; set; }
    public override bool SourceColumnNullMapping { get; set; }
    public override object Value { get; set; }

    /// <summary>
    /// Reset sets String. A new parameter's DbType starts at the enum default, AnsiString.
    /// </summary>
    public override void ResetDbType() { DbType = DbType.String; }
  }
}
