using System.Collections.Generic;
using EvdeFen.Sql;

namespace System.Data.CData.OData {
  /// <summary>
  /// Rows returned by a script: the rows its operations pushed. Rows may come as they are read:
  /// when the rows at hand are used up, NextPage is asked for more (null at the end), and Close
  /// calls Stop. Column types are CLR types; their DbType number is the column's data type.
  /// </summary>
  internal class ODataResultSet : IResultSet {
    private readonly string[] names;
    private readonly Type[] types;
    private readonly List<object[]> rows = new List<object[]>();
    private readonly int rowsAffected;
    private int index = -1;
    private bool closed;

    public ODataResultSet(string[] names, Type[] types, List<object[]> rows, int rowsAffected) {
      this.names = names;
      this.types = types;
      if (rows != null)
        this.rows.AddRange(rows);
      this.rowsAffected = rowsAffected;
    }

    /// <summary>Entity set the rows come from, and which columns are its key (null: none known).</summary>
    public string Table;
    public bool[] Keys;

    /// <summary>The rows still to come (null: none), and what ends them when the rows are closed.</summary>
    public Func<List<object[]>> NextPage;
    public Action Stop;

    /// <summary>Ends the rows still to come without waiting, when the rows are dropped unclosed.</summary>
    public Action Abandon;

    ~ODataResultSet() {
      if (!closed && NextPage != null && Abandon != null)
        Abandon();
    }

    private void Fetch(int row) {
      while (row >= rows.Count && NextPage != null) {
        List<object[]> page = NextPage();
        if (page == null)
          NextPage = null;
        else
          rows.AddRange(page);
      }
    }

    public static ODataResultSet Affected(int rowsAffected) {
      return new ODataResultSet(new string[0], new Type[0], null, rowsAffected);
    }

    public string[] Names {
      get { return names; }
    }

    public Type GetColumnType(int col) {
      return types[col];
    }

    public bool Previous() {
      if (index < 0)
        return false;
      index--;
      return index >= 0;
    }

    public bool Next() {
      if (closed)
        return false;
      index++;
      Fetch(index);
      return index < rows.Count;
    }

    public bool Absolute(int row) {
      Fetch(row);
      index = row;
      return row >= 0 && row < rows.Count;
    }

    public void Close() {
      closed = true;
      if (NextPage != null && Stop != null)
        Stop();
      NextPage = null;
    }

    public ColumnInfo[] GetMetadata() {
      ColumnInfo[] info = new ColumnInfo[names.Length];
      for (int i = 0; i < names.Length; i++)
        info[i] = Keys == null
          ? new ColumnInfo(names[i], (int)DbTypeOf(types[i]), 0)
          : new ColumnInfo(i, null, null, Table, names[i], (int)DbTypeOf(types[i]), 0, 0, 0, 0, false, true, false, !Keys[i], false, Keys[i], false, null, null, null);
      return info;
    }

    public object GetValue(int colIndex) {
      if (index < 0 || index >= rows.Count)
        throw new InvalidOperationException("No current row.");
      return rows[index][colIndex];
    }

    public object GetValue(int colIndex, int dataType) {
      return GetValue(colIndex);
    }

    public int GetColumnCount() {
      return names.Length;
    }

    public int GetRowsAffected() {
      return rowsAffected;
    }

    public void AddNextPageWatcher(INextPageWatcher watcher) {
    }

    public static DbType DbTypeOf(Type t) {
      if (t == typeof(int)) return DbType.Int32;
      if (t == typeof(long)) return DbType.Int64;
      if (t == typeof(short)) return DbType.Int16;
      if (t == typeof(byte)) return DbType.Byte;
      if (t == typeof(bool)) return DbType.Boolean;
      if (t == typeof(decimal)) return DbType.Decimal;
      if (t == typeof(double)) return DbType.Double;
      if (t == typeof(float)) return DbType.Single;
      if (t == typeof(Guid)) return DbType.Guid;
      if (t == typeof(DateTime)) return DbType.DateTime;
      if (t == typeof(TimeSpan)) return DbType.Time;
      if (t == typeof(byte[])) return DbType.Binary;
      return DbType.String;
    }
  }
}
