/*
 * Serves a fixed, in-memory result: a row count for GetRowsAffected, the selected columns of a
 * ColumnCatalog as metadata, and at most one row in which every column's value is the scalar text
 * parsed as an integer.
 */
using EvdeFen.Sql;

#nullable disable
namespace ProviderMetadata
{
  internal class SimpleResultSet : ResultSetBase
  {
    private int rowCount;
    private ColumnInfo[] columns;
    private string scalarText;
    private int position;

    public SimpleResultSet(int count)
      : this(count, (ColumnCatalog) null, (string) null)
    {
    }

    public SimpleResultSet(int count, ColumnCatalog schema, string text)
    {
      this.rowCount = count;
      ExpressionList<ColumnInfo> objList = new ExpressionList<ColumnInfo>();
      if (schema != null)
      {
        for (int i = 0; i < schema.g(); ++i)
        {
          // Only the columns for which schema.PB(i) holds are kept.
          if (schema.PB(i))
            objList.Add(schema.c(i));
        }
      }
      this.columns = (ColumnInfo[]) objList.W(typeof (ColumnInfo));
      this.scalarText = text;
      this.position = -1;
    }

    public override bool Previous() => false;

    /// <summary>
    /// position starts at -1, so with scalar text the first call returns true and every later call
    /// returns false; without text there are no rows.
    /// </summary>
    public override bool Next() => this.scalarText != null && this.position++ < 0;

    public override bool Absolute(int pos) => false;

    public override void Close()
    {
    }

    public override ColumnInfo[] GetMetadata() => this.columns;

    /// <summary>
    /// The ordinal is ignored; text that does not parse gives ToInt's fallback of 0.
    /// </summary>
    public override object GetValue(int ordinal) => this.scalarText == null ? (object) null : (object) StringUtil.ToInt(this.scalarText, 0);

    public override object GetValue(int ordinal, int sourceType) => this.GetValue(ordinal);

    public override int GetColumnCount() => this.columns.Length;

    public override int GetRowsAffected() => this.rowCount;

    public override void AddNextPageWatcher(INextPageWatcher watcher)
    {
    }

    public string GetScalarText() => this.scalarText;
  }
}
