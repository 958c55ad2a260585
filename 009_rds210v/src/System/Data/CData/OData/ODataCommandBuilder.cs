using System.Data.Common;

namespace System.Data.CData.OData {
  /// <summary>Builds INSERT, UPDATE and DELETE commands for an ODataDataAdapter.</summary>
  public class ODataCommandBuilder : DbCommandBuilder {
    public ODataCommandBuilder() {
      QuotePrefix = "[";
      QuoteSuffix = "]";
    }

    public ODataCommandBuilder(ODataDataAdapter adapter) : this() {
      DataAdapter = adapter;
    }

    protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause) {
    }

    protected override string GetParameterName(int parameterOrdinal) {
      // Names and placeholders are both "@p" plus the ordinal, e.g. @p1, so the parsed SQL finds
      // each value by name.
      return "@p" + parameterOrdinal;
    }

    protected override string GetParameterName(string parameterName) {
      return "@" + parameterName;
    }

    protected override string GetParameterPlaceholder(int parameterOrdinal) {
      return "@p" + parameterOrdinal;
    }

    /// <summary>
    /// The base class passes its current adapter when detaching and the new adapter before storing
    /// it, so the equality check picks removal or addition.
    /// </summary>
    protected override void SetRowUpdatingHandler(DbDataAdapter adapter) {
      ODataDataAdapter a = (ODataDataAdapter)adapter;
      if (a == DataAdapter)
        a.RowUpdating -= OnRowUpdating;
      else
        a.RowUpdating += OnRowUpdating;
    }

    private void OnRowUpdating(object sender, RowUpdatingEventArgs e) {
      RowUpdatingHandler(e);
    }
  }
}
