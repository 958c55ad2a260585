using System.Data.Common;

namespace System.Data.CData.OData {
  /// <summary>A named value of a command (@name in the SQL text).</summary>
  public class ODataParameter : DbParameter {
    /// <summary>
    /// A null name from the setter is stored as the empty string, so name lookups in the collection
    /// never see null.
    /// </summary>
    private string name = "";
    private string sourceColumn = "";
    private object value;
    private DbType dbType = DbType.String;

    public ODataParameter() {
    }

    /// <summary>
    /// The name goes through ParameterName, so a null name becomes the empty string; DbType stays
    /// String until it is set.
    /// </summary>
    public ODataParameter(string name, object value) {
      ParameterName = name;
      this.value = value;
    }

    public override DbType DbType { get { return dbType; } set { dbType = value; } }
    public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
    public override bool IsNullable { get; set; } = true;
    public override string ParameterName { get { return name; } set { name = value ?? ""; } }
    public override int Size { get; set; }
    public override string SourceColumn { get { return sourceColumn; } set { sourceColumn = value ?? ""; } }
    public override bool SourceColumnNullMapping { get; set; }
    public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
    public override object Value { get { return value; } set { this.value = value; } }

    /// <summary>
    /// Restores the same default the field starts with, DbType.String.
    /// </summary>
    public override void ResetDbType() {
      dbType = DbType.String;
    }
  }
}
