/*
 * Exposes a provider result set as an ADO.NET DbDataReader. The internal constructor hands the
 * result set, schema table name and behavior value to DataReaderBase, and nearly every member
 * forwards to a base accessor. Name-based overloads resolve the column through GetOrdinal and then
 * call the ordinal overload, so both paths share one conversion and the same failure for an
 * unknown name. Extra accessors add signed-byte, unsigned-integer, TimeSpan and big-decimal reads
 * beside the standard ones. A finalizer closes the reader if its owner never does.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.CData.Access;
using dcp210L;

namespace System.Data.CData.Access {
  /// <include file='AccessDataReader.xml' path='docs/class[@name="AccessDataReader"]/*'/>
  public class AccessDataReader : DataReaderBase {

    /// <summary>
    /// Only code in this assembly can build a reader; all three arguments go straight to the base
    /// constructor.
    /// </summary>
    internal AccessDataReader(global::EvdeFen.Sql.IResultSet results, string schemaTableName, int behavior) : base(results, schemaTableName, behavior) {
    }

    // finalizer in case Close is never invoked
    ~AccessDataReader() {
      // Runs on the finalizer thread once the reader is unreachable, and reaches base.Close
      // through the Close override.
      Close();
    }

    /// <include file='AccessDataReader.xml' path='docs/event[@name="AccessDataReader.Closed"]/*'/>
    public event System.EventHandler Closed {
      // Handlers are combined into the inherited closedHandler delegate. Adding the same handler
      // twice makes it run twice, and each removal takes out one copy. Raising the event is left
      // to the base class.
      add       { closedHandler += value; }
      remove    { closedHandler -= value; }
    }
    
    /// <include file='AccessDataReader.xml' path='docs/property[@name="AccessDataReader.this[int]"]/*'/>
    public override object this[int ordinal] {
      get {
        // Returns the same object as GetValue(int), since both go to base.GetValue.
        return base.GetValue(ordinal);
      }
    }
    /// <include file='AccessDataReader.xml' path='docs/property[@name="AccessDataReader.this[string]"]/*'/>
    public override object this[String name] {
      get {
        // Resolves the name through the GetOrdinal override and then uses the ordinal indexer, so
        // an unknown name fails in GetOrdinal before any value is read.
        return this[GetOrdinal(name)];
      }
    }
    /// <include file='AccessDataReader.xml' path='docs/property[@name="AccessDataReader.Depth"]/*'/>
    public override int Depth {
      get{
        // Depth, FieldCount, HasRows, IsClosed and RecordsAffected each come from a base Get
        // method, so their values are kept by DataReaderBase.
        return base.GetDepth();
      }
    }
    /// <include file='AccessDataReader.xml' path='docs/property[@name="AccessDataReader.FieldCount"]/*'/>
    public override int FieldCount {
      get{
        return base.GetFieldCount();
      }
    }
    /// <include file='AccessDataReader.xml' path='docs/property[@name="AccessDataReader.HasRows"]/*'/>
    public override bool HasRows {
      get{
        return base.GetHasRows();
      }
    }
    /// <include file='AccessDataReader.xml' path='docs/property[@name="AccessDataReader.IsClosed"]/*'/>
    public override bool IsClosed {
      get{
        return base.GetIsClosed();
      }
    }
    /// <include file='AccessDataReader.xml' path='docs/property[@name="AccessDataReader.RecordsAffected"]/*'/>
    public override int RecordsAffected {
      get{
        return base.GetRecordsAffected();
      }
    }
    /// <include file='AccessDataReader.xml' path='docs/property[@name="AccessDataReader.VisibleFieldCount"]/*'/>
    public override int VisibleFieldCount{
      get{
        // Reads the base class property rather than this override, so the getter does not recurse
        // into itself.
        return base.VisibleFieldCount;
      }
    }

    // IDataReader

    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.Read"]/*'/>
    public override bool Read(){
      // Advancing rows is left to the base class; this override only returns its result.
      return base.Read();
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.NextResult"]/*'/>
    public override bool NextResult(){
      // Moving to the next result set is also left to the base, which owns the result set passed
      // to the constructor.
      return base.NextResult();
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetSchemaTable"]/*'/>
    public override DataTable GetSchemaTable(){
      return base.GetSchemaTable();
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.Close"]/*'/>
    public override void Close(){
      // An explicit call and the finalizer both reach this method. Nothing in this class
      // suppresses finalization, so the base Close also sees a second call for a reader its owner
      // already closed.
      base.Close();
    }

    // IDataRecord

    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetName(int)"]/*'/>
    public override string GetName(int ordinal){
      return base.GetName(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetValue(int)"]/*'/>
    public override object GetValue(int ordinal){
      return base.GetValue(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetValue(string)"]/*'/>
    public object GetValue(string name){
      // Name lookups use the GetOrdinal override, then the ordinal overload, so conversion rules
      // are identical for names and ordinals.
      return GetValue(GetOrdinal(name));
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetValues(object[])"]/*'/>
    public override int GetValues(object[] values){
      // Under the IDataRecord contract, copies the current row's values into the caller's array
      // and returns how many were copied.
      return base.GetValues(values);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.IsDBNull(int)"]/*'/>
    public override bool IsDBNull(int ordinal){
      return base.IsDBNull(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.IsDBNull(string)"]/*'/>
    public bool IsDBNull(string name){
      // Checks for DBNull by name with the same ordinal resolution as the typed getters.
      return IsDBNull(GetOrdinal(name));
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetFieldType(int)"]/*'/>
    public override global::System.Type GetFieldType(int ordinal){
      return base.GetFieldType(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetFieldType(string)"]/*'/>
    public global::System.Type GetFieldType(string name){
      return GetFieldType(GetOrdinal(name));
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetDataTypeName(int)"]/*'/>
    public override string GetDataTypeName(int ordinal){
      return base.GetDataTypeName(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetDataTypeName(string)"]/*'/>
    public string GetDataTypeName(string name){
      return GetDataTypeName(GetOrdinal(name));
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetBoolean(int)"]/*'/>
    public override bool GetBoolean(int ordinal){
      return base.GetBoolean(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetBoolean(string)"]/*'/>
    public bool GetBoolean(string name){
      return GetBoolean(GetOrdinal(name));
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetByte(int)"]/*'/>
    public override byte GetByte(int ordinal){
      return base.GetByte(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetByte(string)"]/*'/>
    public byte GetByte(string name){
      return GetByte(GetOrdinal(name));
    }
    
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetSByte(int)"]/*'/>
    public sbyte GetSByte(int ordinal){
      // Reads the column as a byte, then casts it. In the default unchecked context, a stored 200
      // becomes -56, while 0 to 127 keep their value.
      return (sbyte) base.GetByte(ordinal);
    }
    
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetSByte(string)"]/*'/>
    public sbyte GetSByte(string name){
      // Goes through the GetByte(int) override, which is base.GetByte, so the result matches
      // GetSByte(int) for the same column.
      return (sbyte) GetByte(GetOrdinal(name));
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetChar(int)"]/*'/>
    public override char GetChar(int ordinal){
      return base.GetChar(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetChar(string)"]/*'/>
    public char GetChar(string name){
      return GetChar(GetOrdinal(name));
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetDateTime(int)"]/*'/>
    public override DateTime GetDateTime(int ordinal){
      return base.GetDateTime(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetDateTime(string)"]/*'/>
    public DateTime GetDateTime(string name){
      return GetDateTime(GetOrdinal(name));
    }

    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetTimeSpan(int)"]/*'/>
    public TimeSpan GetTimeSpan(int ordinal) {
      // A TimeSpan read has no DbDataReader member to override, so the value comes from the base
      // helper GetTimeSpanValue.
      return base.GetTimeSpanValue(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetTimeSpan(string)"]/*'/>
    public TimeSpan GetTimeSpan(string name) {
      // Calls the base helper directly after resolving the name, giving the same result as
      // GetTimeSpan(GetOrdinal(name)).
      return base.GetTimeSpanValue(GetOrdinal(name));
    }

    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetDecimal(int)"]/*'/>
    public override decimal GetDecimal(int ordinal){
      return base.GetDecimal(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetDecimal(string)"]/*'/>
    public decimal GetDecimal(string name){
      return GetDecimal(GetOrdinal(name));
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetDouble(int)"]/*'/>
    public override double GetDouble(int ordinal){
      return base.GetDouble(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetDouble(string)"]/*'/>
    public double GetDouble(string name){
      return GetDouble(GetOrdinal(name));
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetFloat(int)"]/*'/>
    public override float GetFloat(int ordinal){
      return base.GetFloat(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetFloat(string)"]/*'/>
    public float GetFloat(string name){
      return GetFloat(GetOrdinal(name));
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetGuid(int)"]/*'/>
    public override System.Guid GetGuid(int ordinal){
      return base.GetGuid(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetGuid(string)"]/*'/>
    public System.Guid GetGuid(string name){
      return GetGuid(GetOrdinal(name));
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetInt16(int)"]/*'/>
    public override short GetInt16(int ordinal){
      return base.GetInt16(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetInt16(string)"]/*'/>
    public short GetInt16(string name){
      return GetInt16(GetOrdinal(name));
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetInt32(int)"]/*'/>
    public override int GetInt32(int ordinal){
      return base.GetInt32(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetInt32(string)"]/*'/>
    public int GetInt32(string name){
      return GetInt32(GetOrdinal(name));
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetInt64(int)"]/*'/>
    public override long GetInt64(int ordinal){
      return base.GetInt64(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetInt64(string)"]/*'/>
    public long GetInt64(string name){
      return GetInt64(GetOrdinal(name));
    }
    
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetUInt16(int)"]/*' />
    public ushort GetUInt16(int ordinal) {
      // The unsigned getters are new members, not overrides; each has its own base helper:
      // GetUInt16Value, GetUInt32Value and GetUInt64Value.
      return base.GetUInt16Value(ordinal);
    }
    
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetUInt16(string)"]/*' />
    public ushort GetUInt16(string name) {
      return GetUInt16(GetOrdinal(name));
    }

    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetUInt32(int)"]/*' />
    public uint GetUInt32(int ordinal) {
      return base.GetUInt32Value(ordinal);
    }
    
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetUInt32(string)"]/*' />
    public uint GetUInt32(string name) {
      return GetUInt32(GetOrdinal(name));
    }

    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetUInt64(int)"]/*' />
    public ulong GetUInt64(int ordinal) {
      return base.GetUInt64Value(ordinal);
    }
    
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetUInt64(string)"]/*' />
    public ulong GetUInt64(string name) {
      return GetUInt64(GetOrdinal(name));
    }

    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetString(int)"]/*'/>
    public override string GetString(int ordinal){
      return base.GetString(ordinal);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetString(string)"]/*'/>
    public string GetString(string name){
      return GetString(GetOrdinal(name));
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetOrdinal(string)"]/*'/>
    public override int GetOrdinal(string name){
      return base.GetOrdinal(name);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetBytes(int,long,byte[],int,int)"]/*'/>
    public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length){
      // The offsets, buffer and length pass through unchanged, so reading a field in chunks is
      // handled entirely by the base GetBytes.
      return base.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); 
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetBytes(string,long,byte,int,int)"]/*'/>
    public long GetBytes(string name, long dataOffset, byte[] buffer, int bufferOffset, int length){
      return GetBytes(GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetChars(int,long,char,int,int)"]/*'/>
    public override long GetChars(int ordinal, long dataOffset,  char[] buffer, int bufferOffset, int length){
      // Char chunks follow the same pass-through as GetBytes.
      return base.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetChars(string,long,char,int,int)"]/*'/>
    public long GetChars(string name, long dataOffset, char[] buffer, int bufferOffset, int length){
      return GetChars(GetOrdinal(name), dataOffset, buffer, bufferOffset, length);
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetBigDecimal(int)"]/*'/>
    public CDataBigDecimal GetBigDecimal(int ordinal) {
      // Each call wraps the base BigDecimalValue in a new CDataBigDecimal, so callers never see
      // the internal type, and two calls on one column give two distinct wrapper objects.
      return new CDataBigDecimal(GetBigDecimalValue(ordinal));
    }
    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetBigDecimal(string)"]/*'/>
    public CDataBigDecimal GetBigDecimal(string name) {
      return GetBigDecimal(GetOrdinal(name));
    }

    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.GetWarnings"]/*'/>
    public override global::System.Collections.Generic.List<global::EvdeFen.Sql.SQLWarning> GetWarnings(){
      // Returns the list the base class keeps; ClearWarnings below also forwards to the base, so
      // both act on the same collection.
      return base.GetWarnings();
    }

    /// <include file='AccessDataReader.xml' path='docs/method[@name="AccessDataReader.ClearWarnings"]/*'/>
    public override void ClearWarnings(){
      base.ClearWarnings();
    }
  }
}
