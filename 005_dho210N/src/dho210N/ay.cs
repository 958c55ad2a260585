namespace dho210N {
  /// <summary>A value put into an address template: the name it is found under (v), its value, the column's name and extra text.</summary>
  internal class ay {
    public string v;
    public string Value;
    public string ColumnName;
    public string Extra;

    public ay(string name, string value, string columnName, string extra) {
      v = name;
      Value = value;
      ColumnName = columnName;
      Extra = extra;
    }
  }
}
