using System.Data.Common;

namespace System.Data.CData.HubSpot {
  /// <summary>A named value bound into a statement's @name parameter.</summary>
  public sealed class HubSpotParameter : DbParameter {
    public HubSpotParameter() {
    }

    /// <summary>
    /// The name may carry a leading @. HubSpotCommand strips it when binding.
    /// </summary>
    public HubSpotParameter(string name, object value) {
      ParameterName = name;
      Value = value;
    }

    /// <summary>
    /// String is the default, and ResetDbType restores the same value.
    /// </summary>
    public override DbType DbType { get; set; } = DbType.String;
    public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
    public override bool IsNullable { get; set; } = true;
    public override string ParameterName { get; set; }
    public override int Size { get; set; }
    public override string SourceColumn { get; set; }
    public override bool SourceColumnNullMapping { get; set; }
    public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
    public override object Value { get; set; }

    public override void ResetDbType() {
      DbType = DbType.String;
    }
  }
}
