using EvdeFen.Sql;

namespace dho210N {
  /// <summary>A value of a request: the column's name, its value, the comparison it came from and the column.</summary>
  internal class RequestValue {
    private string name;
    private string value;
    private ComparisonType op;
    private ColumnInfo column;

    public RequestValue() {}

    public RequestValue(string name, string value, ComparisonType op, ColumnInfo column) {
      this.name = name;
      this.value = value;
      this.op = op;
      this.column = column;
    }

    public void w(string name) { this.name = name; }
    public string L() { return name; }
    public void L(ColumnInfo column) { this.column = column; }
    public ColumnInfo M() { return column; }
    public void Y(string value) { this.value = value; }
    public string b() { return value; }
  }
}
