using System;
using System.Collections.Generic;
using System.Data;
using EvdeFen.Sql;
using rds210v;

namespace System.Data.CData.OData {

  /// <summary>
  /// Provides typed getters by ordinal and by name. Name overloads resolve through GetOrdinal, then
  /// follow the ordinal path, so they share its conversions and exceptions.
  /// </summary>
  public class ODataDataReader : cf {

    /** <summary>
     *  Initializes a new instance of the
     *  System.Data.CData.OData.ODataDataReader class.
     *  </summary>
     *  <param name='results'> The result-set. </param>
     *  <param name='schemaTableName'> The schema table name. </param>
     *  <param name='behavior'>
     *  The IDataReader-supported connection behavior.
     *  </param>
     */
    internal ODataDataReader(IResultSet results, String schemaTableName, Int32 behavior) : base(results, schemaTableName, behavior) {
      return;
    }

    /** <summary>
     *  Releases the resources held by this data reader.
     *  </summary>
     */
    ~ODataDataReader() {
      // Closes a reader that was never closed explicitly. This can run after an explicit Close and
      // on the finalizer thread.
      Close();
    }

    public event EventHandler Closed {
      add {
        // Subscriptions are stored in the inherited ClosedHandlers handler field.
        ClosedHandlers += value;
      }
      remove {
        ClosedHandlers -= value;
      }
    }

    /** <summary>
     *  Gets the data record at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns> The value. </returns>
     */
    override public Object this[Int32 ordinal] {
      get {
        // Virtual dispatch to GetValue, so a subclass override of GetValue changes both indexers.
        return GetValue(ordinal);
      }
    }

    /** <summary>
     *  Gets the data record at the specified name.
     *  </summary>
     *  <param name='name'> The name. </param>
     *  <returns> The value. </returns>
     */
    override public Object this[String name] {
      get {
        // An unknown name fails inside GetOrdinal before any value is read.
        return this[GetOrdinal(name)];
      }
    }

    /** <summary>
     *  Gets the <see cref="System.Int32"/> value of the depth of nesting for the current row.
     *  </summary>
     *  <value> The <see cref="System.Int32"/> value. </value>
     */
    override public int Depth {
      get {
        return GetDepthCore();
      }
    }

    /** <summary>
     *  Gets the <see cref="System.Int32"/> number of columns.
     *  </summary>
     *  <value> The <see cref="System.Int32"/> value. </value>
     */
    override public int FieldCount {
      get {
        return GetFieldCountCore();
      }
    }

    /** <summary>
     *  Gets a <see cref="System.Boolean"/> value indicating whether there are any
     *  rows.
     *  </summary>
     *  <value>
     *  The <see cref="System.Boolean"/> value. <c>true</c> if there are row (s);
     *  otherwise, <c>false</c>.
     *  </value>
     */
    override public Boolean HasRows {
      get {
        return GetHasRowsCore();
      }
    }

    /** <summary>
     *  Gets a <see cref="System.Boolean"/> value indicating whether the results
     *  are closed.
     *  </summary>
     *  <value>
     *  The <see cref="System.Boolean"/> value. <c>true</c> if the results are closed;
     *  otherwise, <c>false</c>.
     *  </value>
     */
    override public Boolean IsClosed {
      get {
        return GetIsClosedCore();
      }
    }

    /** <summary>
     *  Gets an <see cref="System.Int32"/> indicating number of affected (i.e. created,
     *  deleted, or updated) records.
     *  </summary>
     *  <value> The <see cref="System.Int32"/> value. </value>
     */
    override public Int32 RecordsAffected {
      get {
        return GetRecordsAffectedCore();
      }
    }

    public override int VisibleFieldCount {
      get {
        return base.VisibleFieldCount;
      }
    }

    /** <summary>
     *  Advances the current data reader to the next record.
     *  </summary>
     *  <returns>
     *  A <see cref="System.Boolean"/> value. <c>true</c> if another record exists;
     *  otherwise, <c>false</c>.
     *  </returns>
     */
    override public Boolean Read() {
      return base.Read();
    }

    /** <summary>
     *  Advances the current data reader to the next result.
     *  </summary>
     *  <returns>
     *  A <see cref="System.Boolean"/> value. <c>true</c> if another result exists;
     *  otherwise, <c>false</c>.
     *  </returns>
     */
    override public Boolean NextResult() {
      return base.NextResult();
    }

    public override DataTable GetSchemaTable() {
      return base.GetSchemaTable();
    }

    /** <summary>
     *  Closes the current data reader.
     *  </summary>
     */
    override public void Close() {
      base.Close();
      return;
    }

    /** <summary>
     *  Gets the column name at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns> The name. </returns>
     */
    override public String GetName(Int32 ordinal) {
      return base.GetName(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.Object"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.Object"/> value. A <see cref="System.DBNull"/> value
     *  if the specified field is empty.
     *  </returns>
     */
    override public Object GetValue(Int32 ordinal) {
      return base.GetValue(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.Object"/> value.
     *  </summary>
     *  <param name='name'> The name. </param>
     *  <returns>
     *  The <see cref="System.Object"/> value. A <see cref="System.DBNull"/> value
     *  if the specified field is empty.
     *  </returns>
     */
    public Object GetValue(String name) {
      return GetValue(GetOrdinal(name));
    }

    /** <summary>
     *  Gets all <see cref="System.Object"/> values in the specified array.
     *  </summary>
     *  <param name='values'> The values. </param>
     *  <returns>
     *  The <see cref="System.Int32"/> value indicating number of values copied into
     *  the specified array.
     *  </returns>
     */
    override public Int32 GetValues(Object[] values) {
      return base.GetValues(values);
    }

    /** <summary>
     *  Gets a <see cref="System.Boolean"/> value indicating whether the value at
     *  the specified ordinal is <see cref="System.DBNull"/>.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.Boolean"/> value. <c>true</c> if the specified value
     *  is <see cref="System.DBNull"/>; otherwise, <c>false</c>.
     *  </returns>
     */
    override public Boolean IsDBNull(Int32 ordinal) {
      return base.IsDBNull(ordinal);
    }

    /** <summary>
     *  Gets a <see cref="System.Boolean"/> value indicating whether the value with
     *  the specified name is <see cref="System.DBNull"/>.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.Boolean"/> value. <c>true</c> if the specified value
     *  is <see cref="System.DBNull"/>; otherwise, <c>false</c>.
     *  </returns>
     */
    public Boolean IsDBNull(String name) {
      return IsDBNull(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.Type"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.Type"/> value. A value <c>null</c> if the specified
     *  value type is not supported.
     *  </returns>
     */
    override public Type GetFieldType(Int32 ordinal) {
      return base.GetFieldType(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.Type"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.Type"/> value. A value <c>null</c> if the specified
     *  value type is not supported.
     *  </returns>
     */
    public Type GetFieldType(String name) {
      return GetFieldType(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.String"/> name of the type at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.String"/> value. A value <c>null</c> if the specified
     *  value type is not supported.
     *  </returns>
     */
    override public String GetDataTypeName(Int32 ordinal) {
      return base.GetDataTypeName(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.String"/> name of the type with the specified
     *  field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.String"/> value. A value <c>null</c> if the specified
     *  value type is not supported.
     *  </returns>
     */
    public String GetDataTypeName(String name) {
      return GetDataTypeName(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.Boolean"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.Boolean"/> value. <c>true</c> if the value at the
     *  specified ordinal is non-zero; otherwise, <c>false</c>.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Boolean"/> value.
     *  </exception>
     */
    override public Boolean GetBoolean(Int32 ordinal) {
      return base.GetBoolean(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.Boolean"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.Boolean"/> value. <c>true</c> if the value at the
     *  specified ordinal is non-zero; otherwise, <c>false</c>.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Boolean"/> value.
     *  </exception>
     */
    public Boolean GetBoolean(String name) {
      return GetBoolean(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.Byte"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns> The <see cref="System.Byte"/> value. </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Byte"/> value, or if the value at the specified ordinal is a <see cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    override public Byte GetByte(Int32 ordinal) {
      return base.GetByte(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.Byte"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns> The <see cref="System.Byte"/> value. </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Byte"/> value, or if the value at the specified ordinal is a <see cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(String)"/>
     */
    public Byte GetByte(String name) {
      return GetByte(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.SByte"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns> The <see cref="System.SByte"/> value. </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.SByte"/> value, or if the value at the specified ordinal is a <see cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetByte(int)"/>
     */
    public SByte GetSByte(Int32 ordinal) {
      // The unchecked cast keeps the byte's bits, so 200 reads as -56 and 255 as -1.
      return unchecked((SByte)GetByte(ordinal));
    }

    /** <summary>
     *  Gets the <see cref="System.SByte"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns> The <see cref="System.SByte"/> value. </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.SByte"/> value, or if the value at the specified ordinal is a <see cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetByte(String)"/>
     */
    public SByte GetSByte(String name) {
      // Same bit reinterpretation as the ordinal overload, e.g. 128 reads as -128.
      return unchecked((SByte)GetByte(name));
    }

    /** <summary>
     *  Gets the <see cref="System.Char"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.Char"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Char"/> value, or if the value at the specified ordinal a <see cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    override public Char GetChar(Int32 ordinal) {
      return base.GetChar(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.Char"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.Char"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see cref="System.Char"/> value, or if the value
     *  at the specified ordinal a <see cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(String)"/>
     */
    public Char GetChar(String name) {
      return GetChar(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.DateTime"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.DateTime"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.DateTime"/> value, or if the value at the specified ordinal a <see cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    override public DateTime GetDateTime(Int32 ordinal) {
      return base.GetDateTime(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.DateTime"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.DateTime"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.DateTime"/> value, or if the value at the specified ordinal a <see cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(String)"/>
     */
    public DateTime GetDateTime(String name) {
      return GetDateTime(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.TimeSpan"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.TimeSpan"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.TimeSpan"/> value, or if the value at the specified ordinal
     *  a <see cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    public TimeSpan GetTimeSpan(Int32 ordinal) {
      // DbDataReader has no TimeSpan getter, so this is reachable only through a reference typed
      // as this class.
      return ReadTimeSpan(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.TimeSpan"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.TimeSpan"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.TimeSpan"/> value, or if the value at the specified ordinal
     *  a <see cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    public TimeSpan GetTimeSpan(String name) {
      return ReadTimeSpan(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.Decimal"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.Decimal"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Decimal"/> value, or if the value at the specified ordinal
     *  a <see cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    override public Decimal GetDecimal(Int32 ordinal) {
      return base.GetDecimal(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.Decimal"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.Decimal"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Decimal"/> value, or if the value at the specified ordinal
     *  a <see cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(String)"/>
     */
    public Decimal GetDecimal(String name) {
      return GetDecimal(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.Double"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.Double"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see cref="System.Double"/> value, or if the value
     *  at the specified ordinal a <see cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    override public Double GetDouble(Int32 ordinal) {
      return base.GetDouble(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.Double"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.Double"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see cref="System.Double"/> value, or if the value
     *  at the specified ordinal a <see cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(String)"/>
     */
    public Double GetDouble(String name) {
      return GetDouble(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.Single"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.Single"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Single"/> value, or if the value at the specified ordinal a
     *  <see cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    override public Single GetFloat(Int32 ordinal) {
      return base.GetFloat(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.Single"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.Single"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Single"/> value, or if the value at the specified ordinal a
     *  <see cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(String)"/>
     */
    public Single GetFloat(String name) {
      return GetFloat(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.Guid"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.Guid"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Guid"/> value, or if the value at the specified ordinal a <see
     *  cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    override public Guid GetGuid(Int32 ordinal) {
      return base.GetGuid(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.Guid"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.Guid"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Guid"/> value, or if the value at the specified ordinal a <see
     *  cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(String)"/>
     */
    public Guid GetGuid(String name) {
      return GetGuid(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.Int16"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.Int16"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Int16"/> value, or if the value at the specified ordinal a <see
     *  cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    override public Int16 GetInt16(Int32 ordinal) {
      return base.GetInt16(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.Int16"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.Int16"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Int16"/> value, or if the value at the specified ordinal a <see
     *  cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(String)"/>
     */
    public Int16 GetInt16(String name) {
      return GetInt16(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.Int32"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.Int32"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Int32"/> value, or if the value at the specified ordinal a <see
     *  cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    override public Int32 GetInt32(Int32 ordinal) {
      return base.GetInt32(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.Int32"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.Int32"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Int32"/> value, or if the value at the specified ordinal a <see
     *  cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(String)"/>
     */
    public Int32 GetInt32(String name) {
      return GetInt32(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.Int64"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.Int64"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Int64"/> value, or if the value at the specified ordinal a <see
     *  cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    override public Int64 GetInt64(Int32 ordinal) {
      return base.GetInt64(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.Int64"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.Int64"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.Int64"/> value, or if the value at the specified ordinal a <see
     *  cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(String)"/>
     */
    public Int64 GetInt64(String name) {
      return GetInt64(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.UInt16"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.UInt16"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.UInt16"/> value, or if the value at the specified ordinal a <see
     *  cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    public UInt16 GetUInt16(Int32 ordinal) {
      // The unsigned getters are not part of DbDataReader and are reachable only through a
      // reference typed as this class.
      return ReadUInt16(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.UInt16"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.UInt16"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.UInt16"/> value, or if the value at the specified ordinal a <see
     *  cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(String)"/>
     */
    public UInt16 GetUInt16(String name) {
      return GetUInt16(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.UInt32"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.UInt32"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.UInt32"/> value, or if the value at the specified ordinal a <see
     *  cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    public UInt32 GetUInt32(Int32 ordinal) {
      return ReadUInt32(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.UInt32"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.UInt32"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.UInt32"/> value, or if the value at the specified ordinal a <see
     *  cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(String)"/>
     */
    public UInt32 GetUInt32(String name) {
      return GetUInt32(GetOrdinal(name));
    }


    /** <summary>
     *  Gets the <see cref="System.UInt64"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.UInt64"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.UInt64"/> value, or if the value at the specified ordinal a <see
     *  cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    public UInt64 GetUInt64(Int32 ordinal) {
      return ReadUInt64(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.UInt64"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.UInt64"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.UInt64"/> value, or if the value at the specified ordinal a <see
     *  cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(String)"/>
     */
    public UInt64 GetUInt64(String name) {
      return GetUInt64(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the <see cref="System.String"/> value at the specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="System.String"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.String"/> value, or if the value at the specified ordinal a <see
     *  cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    override public String GetString(Int32 ordinal) {
      return base.GetString(ordinal);
    }

    /** <summary>
     *  Gets the <see cref="System.String"/> value with the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="System.String"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is not convertible to a <see
     *  cref="System.String"/> value, or if the value at the specified ordinal a <see
     *  cref="System.DBNull"/> value.
     *  </exception>
     *  <seealso cref="GetValue(String)"/>
     */
    public String GetString(String name) {
      return GetString(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the field ordinal position for the specified name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns> The ordinal position. </returns>
     */
    override public Int32 GetOrdinal(String name) {
      return base.GetOrdinal(name);
    }

    /** <summary>
     *  Copies a stream of bytes from the specified ordinal to the specified buffer.
     *  </summary>
     *  <param name='ordinal'> The column ordinal. </param>
     *  <param name='dataOffset'>
     *  Offset within the source field to start copying from.
     *  </param>
     *  <param name='buffer'>
     *  Storage location to copy the specified byte stream.
     *  </param>
     *  <param name='bufferOffset'>
     *  Offset within the destination buffer to start copying to.
     *  </param>
     *  <param name='length'>
     *  Number of bytes to read from the source and write to the destination.
     *  </param>
     *  <returns>
     *  The <see cref="System.Int64"/> value indicating the number of bytes read.
     *  </returns>
     *  <exception cref="System.ArgumentNullException">
     *  Thrown if the buffer was specified to be <c>null</c>.
     *  </exception>
     *  <exception cref="System.ArgumentOutOfRangeException">
     *  Thrown if the dataOffset was specified as being less than zero, or if the
     *  dataOffset was specified as being greater than the length of the data.
     *  </exception>
     *  <exception cref="System.ArgumentException">
     *  Thrown if the bufferOffset was specified as being less than zero, or if the
     *  bufferOffset was specified as being greater than the length of the buffer,
     *  or if the length was specified as being greater than the available space
     *  in the buffer.
     *  </exception>
     *  <exception cref="System.InvalidCastException">
     *  Thrown if the specified field cannot be retrieved as a byte stream.
     *  </exception>
     */
    override public Int64 GetBytes(Int32 ordinal, Int64 dataOffset, Byte[] buffer, Int32 bufferOffset, Int32 length) {
      return base.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
    }

    /** <summary>
     *  Copies a stream of bytes from the specified field name to the specified buffer.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <param name='dataOffset'>
     *  Offset within the source field to start copying from.
     *  </param>
     *  <param name='buffer'>
     *  Storage location to copy the specified byte stream.
     *  </param>
     *  <param name='bufferOffset'>
     *  Offset within the destination buffer to start copying to.
     *  </param>
     *  <param name='length'>
     *  Number of bytes to read from the source and write to the destination.
     *  </param>
     *  <returns>
     *  The <see cref="System.Int64"/> value indicating the number of bytes read.
     *  </returns>
     *  <exception cref="System.ArgumentNullException">
     *  Thrown if the buffer was specified to be <c>null</c>.
     *  </exception>
     *  <exception cref="System.ArgumentOutOfRangeException">
     *  Thrown if the dataOffset was specified as being less than zero, or if the
     *  dataOffset was specified as being greater than the length of the data.
     *  </exception>
     *  <exception cref="System.ArgumentException">
     *  Thrown if the bufferOffset was specified as being less than zero, or if the
     *  bufferOffset was specified as being greater than the length of the buffer,
     *  or if the length was specified as being greater than the available space
     *  in the buffer.
     *  </exception>
     *  <exception cref="System.InvalidCastException">
     *  Thrown if the specified field cannot be retrieved as a byte stream.
     *  </exception>
     */
    public Int64 GetBytes(String name, Int64 dataOffset, Byte[] buffer, Int32 bufferOffset, Int32 length) {
      return GetBytes(GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
    }

    /** <summary>
     *  Copies a stream of characters from the specified ordinal to the specified
     *  buffer.
     *  </summary>
     *  <param name='ordinal'> The column ordinal. </param>
     *  <param name='dataOffset'>
     *  Offset within the source field to start copying from.
     *  </param>
     *  <param name='buffer'>
     *  Storage location to copy the specified character stream.
     *  </param>
     *  <param name='bufferOffset'>
     *  Offset within the destination buffer to start copying to.
     *  </param>
     *  <param name='length'>
     *  Number of characters to read from the source and write to the destination.
     *  </param>
     *  <returns>
     *  The <see cref="System.Int64"/> value indicating the number of characters
     *  read.
     *  </returns>
     *  <exception cref="System.ArgumentNullException">
     *  Thrown if the buffer was specified to be <c>null</c>.
     *  </exception>
     *  <exception cref="System.ArgumentOutOfRangeException">
     *  Thrown if the dataOffset was specified as being less than zero, or if the
     *  dataOffset was specified as being greater than the length of the data.
     *  </exception>
     *  <exception cref="System.ArgumentException">
     *  Thrown if the bufferOffset was specified as being less than zero, or if the
     *  bufferOffset was specified as being greater than the length of the buffer,
     *  or if the length was specified as being greater than the available space
     *  in the buffer.
     *  </exception>
     *  <exception cref="System.InvalidCastException">
     *  Thrown if the specified field cannot be retrieved as a character stream.
     *  </exception>
     */
    override public Int64 GetChars(Int32 ordinal, Int64 dataOffset, Char[] buffer, Int32 bufferOffset, Int32 length) {
      return base.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
    }

    /** <summary>
     *  Copies a stream of characters from the specified field name to the specified
     *  buffer.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <param name='dataOffset'>
     *  Offset within the source field to start copying from.
     *  </param>
     *  <param name='buffer'>
     *  Storage location to copy the specified character stream.
     *  </param>
     *  <param name='bufferOffset'>
     *  Offset within the destination buffer to start copying to.
     *  </param>
     *  <param name='length'>
     *  Number of characters to read from the source and write to the destination.
     *  </param>
     *  <returns>
     *  The <see cref="System.Int64"/> value indicating the number of characters read.
     *  </returns>
     *  <exception cref="System.ArgumentNullException">
     *  Thrown if the buffer was specified to be <c>null</c>.
     *  </exception>
     *  <exception cref="System.ArgumentOutOfRangeException">
     *  Thrown if the dataOffset was specified as being less than zero, or if the
     *  dataOffset was specified as being greater than the length of the data.
     *  </exception>
     *  <exception cref="System.ArgumentException">
     *  Thrown if the bufferOffset was specified as being less than zero, or if the
     *  bufferOffset was specified as being greater than the length of the buffer,
     *  or if the length was specified as being greater than the available space
     *  in the buffer.
     *  </exception>
     *  <exception cref="System.InvalidCastException">
     *  Thrown if the specified field cannot be retrieved as a character stream.
     *  </exception>
     */
    public Int64 GetChars(String name, Int64 dataOffset, Char[] buffer, Int32 bufferOffset, Int32 length) {
      return GetChars(GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
    }


    /** <summary>
     *  Gets the <see cref="BigDecimal"/> representation of the decimal value at the
     *  specified ordinal.
     *  </summary>
     *  <param name='ordinal'> The ordinal position. </param>
     *  <returns>
     *  The <see cref="BigDecimal"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is <c>null</c>.
     *  </exception>
     *  <seealso cref="GetValue(int)"/>
     */
    public CDataBigDecimal  GetBigDecimal(Int32 ordinal) {
      // Each call builds a new wrapper around the value returned by ReadBigDecimal for this ordinal.
      return   new CDataBigDecimal(ReadBigDecimal(ordinal));
    }

    /** <summary>
     *  Gets the <see cref="BigDecimal"/> representation of the decimal value with
     *  the specified field name.
     *  </summary>
     *  <param name='name'> The field name. </param>
     *  <returns>
     *  The <see cref="BigDecimal"/> value.
     *  </returns>
     *  <exception cref="System.FormatException">
     *  Thrown if the value at the specified ordinal is <c>null</c>.
     *  </exception>
     *  <seealso cref="GetValue(String)"/>
     */
    public CDataBigDecimal  GetBigDecimal(String name) {
      return   GetBigDecimal(GetOrdinal(name));
    }

    /** <summary>
     *  Gets the list of warnings.
     *  </summary>
     *  <returns>
     *  The list of warnings (i.e. <see cref="SQLWarning"/> instances).
     *  </returns>
     */
    override public List<SQLWarning> GetWarnings() {
      return base.GetWarnings();
    }

    /** <summary>
     *  Clears the current list of warnings.
     *  </summary>
     */
    override public void ClearWarnings() {
      base.ClearWarnings();
      return;
    }
  }
}
namespace System.Data.CData.OData {

  /// <summary>
  /// Exposes the scale, precision, sign and text of a wrapped BigDecimalValue value; every member forwards to
  /// it.
  /// </summary>
  public class CDataBigDecimal {
    private rds210v.BigDecimalValue _bigDecimal;
    internal CDataBigDecimal(rds210v.BigDecimalValue bigDecimal) {
      this._bigDecimal = bigDecimal;
      return;
    }

    public int GetScale() {
      return _bigDecimal.GetScale();
    }

    public int GetPrecision() {
      return _bigDecimal.GetPrecision();
    }

    public bool IsPositive() {
      return _bigDecimal.IsPositive();
    }

    override public String ToString() {
      // The text form comes entirely from the wrapped value.
      return _bigDecimal.ToString();
    }
  }
}
