using System;
using System.Data;
using System.Data.Common;

namespace System.Data.CData.MySQL
{
  /// <summary>
  /// A parameter of a MySQLCommand: its name (with or without the leading @), value, type and
  /// direction. Output values are written back after the command runs.
  /// </summary>
  public class MySQLParameter : DbParameter, ICloneable
  {
    private string parameterName = "";
    private object value;
    /// <summary>
    /// String until set, and ResetDbType returns to it. Setting Value never changes it.
    /// </summary>
    private DbType dbType = DbType.String;
    private ParameterDirection direction = ParameterDirection.Input;
    private bool isNullable;
    private int size;
    private string sourceColumn = "";
    private bool sourceColumnNullMapping;
    private DataRowVersion sourceVersion = DataRowVersion.Current;

    public MySQLParameter()
    {
    }

    /// <summary>
    /// The name may carry a leading @; the collection and the command strip it.
    /// </summary>
    public MySQLParameter(string name, object value)
    {
      ParameterName = name;
      Value = value;
    }

    public MySQLParameter(string name, DbType dbType)
    {
      ParameterName = name;
      DbType = dbType;
    }

    public override DbType DbType
    {
      get { return dbType; }
      set { dbType = value; }
    }

    public override ParameterDirection Direction
    {
      get { return direction; }
      set { direction = value; }
    }

    public override bool IsNullable
    {
      get { return isNullable; }
      set { isNullable = value; }
    }

    public override string ParameterName
    {
      get { return parameterName; }
      // Null is stored as "", so name lookups never see null.
      set { parameterName = value ?? ""; }
    }

    public override int Size
    {
      get { return size; }
      set { size = value; }
    }

    public override string SourceColumn
    {
      get { return sourceColumn; }
      set { sourceColumn = value ?? ""; }
    }

    public override bool SourceColumnNullMapping
    {
      get { return sourceColumnNullMapping; }
      set { sourceColumnNullMapping = value; }
    }

    public override DataRowVersion SourceVersion
    {
      get { return sourceVersion; }
      set { sourceVersion = value; }
    }

    public override object Value
    {
      get { return value; }
      set { this.value = value; }
    }

    public override void ResetDbType()
    {
      dbType = DbType.String;
    }

    public MySQLParameter Clone()
    {
      // A shallow copy: the clone shares the Value object, so a mutable value such as a byte array
      // is shared.
      MySQLParameter copy = (MySQLParameter)MemberwiseClone();
      return copy;
    }

    object ICloneable.Clone()
    {
      return Clone();
    }
  }
}
