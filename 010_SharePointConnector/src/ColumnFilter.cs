using EvdeFen.Sql;

namespace SharePointConnector {
  // Class used to store custom metadata to Odata/SQL schema
  internal class ColumnFilter {
    private string colName; // The sharepoint field/column internal name
    /// <summary>
    /// Holds the target table, set before the SQL data is submitted.
    /// </summary>
    private SqlTable finalTable; // The current table before the sql data is submitted. That is ex. "tasks", or "lists"

    /// <summary>
    /// NONE until SetComparison is called.
    /// </summary>
    private ComparisonType type = ComparisonType.NONE;

    private string colValue;
    private StringList<string> listTypes = null;

    public string GetColumnName() {
      return this.colName;
    }

    public void SetColumnName(string _colName) {
      this.colName = _colName;
    }

    public void SetComparison(ComparisonType t) {
      this.type = t;
    }

    public void SetValue(string _colVal) {
      this.colValue = _colVal;
    }

    public SqlTable GetTable() {
      return this.finalTable;
    }
    public void SetTable(SqlTable t) {
      this.finalTable = t;
    }

  }



}
