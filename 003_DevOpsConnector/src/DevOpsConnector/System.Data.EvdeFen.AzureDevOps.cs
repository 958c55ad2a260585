/*
 * Declares the connector's shared contracts. It defines delegate types and small data structs
 * nested in CallbackTypes, a feature switch that always reports false, and internal interfaces for
 * data access, record navigation, row fields, logging, query building, chunked output, ordering
 * and configuration lookup. None of the interfaces carry state or implementation. Any call order
 * or data path comes from whichever classes implement them, not from these declarations.
 */
using System;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.Transactions;
using System.Security;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using EvdeFen.Sql;
namespace DevOpsConnector {
    internal partial class CallbackTypes {
        /// <summary>
        /// Handle-based callbacks return an int to the caller. The delegate type only fixes the
        /// signature, so the meaning of the returned value belongs to each implementation.
        /// </summary>
        public delegate int HandleIntCallback(CallbackTypes.qw handle, int value);
        /// <summary>
        /// The ref parameter lets the callback overwrite the caller's long, so one call can both
        /// read a value and hand back an updated one.
        /// </summary>
        public delegate int HandleLongRefCallback(CallbackTypes.qw handle, ref long value);
        public delegate void ResultCallback(CallbackTypes.VVM result);
        /// <summary>
        /// Has the same signature as RowBatchCallback below, but the two remain distinct delegate
        /// types. A method group converts to either one, yet an instance of one cannot be assigned
        /// to a variable of the other.
        /// </summary>
        public delegate void ResultArrayCallback(CallbackTypes.VVM result, int count, CallbackTypes.VVy[] values);
        /// <summary>
        /// The object state parameter is untyped, so any receiver must cast it, and a wrong cast
        /// fails only at run time.
        /// </summary>
        public delegate void ObjectLongIntCallback(object state, long value, int code);
        public delegate void ObjectIntStringCallback(object state, int code, string message);
        public delegate void RowBatchCallback(CallbackTypes.VVM result, int count, CallbackTypes.VVy[] values);
        public delegate int HandleIntResultCallback(CallbackTypes.qw handle, int value);
        public delegate int ObjectIntCallback(object state);
        public delegate void ObjectCallback(object state);
        /// <summary>
        /// Four-argument status callback. The parameter order is state, status, integer code, then
        /// message text.
        /// </summary>
        public delegate void ObjectStatusCallback(object state, CallbackTypes.qA status, int code, string message);
        public delegate void ObjectStringCallback(object state, string message);
        public delegate int HandleIntRefLongCallback(CallbackTypes.qw handle, int code, ref long value);
        public delegate int ValidateCallback(object state, int code, string name, int kind, string value);
        public delegate int HandleCallback(CallbackTypes.qw handle);
        public delegate int ObjectFourArgCallback(object state, long value, object first, object second);
        public delegate int HandleRefIntCallback(CallbackTypes.qw handle, ref int value);
        public delegate void ObjectStringLongCallback(object state, string name, long value);
        public delegate int HandleQueryCallback(CallbackTypes.qw handle);
        public delegate int ObjectProbeCallback(object state);
        /// <summary>
        /// Because the string is passed by ref, the callback can replace the caller's reference
        /// outright, not just read it.
        /// </summary>
        public delegate void RefStringCallback(ref string value);
        public delegate int HandleStatusCallback(CallbackTypes.qw handle);
        /// <summary>
        /// Like RefStringCallback, but for any object, so the caller must re-check the type of what
        /// comes back.
        /// </summary>
        public delegate void RefObjectCallback(ref object value);
        public delegate void ObjectDetailCallback(object state, int code, string name, string detail, long value);
        /// <summary>
        /// A buffer callback takes a count and a long offset, so positions beyond int range can be
        /// expressed even though the count is an int.
        /// </summary>
        public delegate int HandleBufferCallback(CallbackTypes.qw handle, byte[] buffer, int count, long offset);
        public delegate string ValueToStringCallback(CallbackTypes.VVy value);
        public delegate int ObjectIntResultCallback(object state, int value);
        /// <summary>
        /// A value type pairing a target with a display label. Copies made by assignment are
        /// independent, except for whatever reference the target field holds.
        /// </summary>
        public struct NamedEntry {
            public CallbackTypes.qA Target;
            public string Label;
        }
        /// <summary>
        /// Mutable struct. Assigning it copies every field, but Payload is an array reference, so
        /// both copies then share and mutate the same byte array. The ushort dimensions hold only 0
        /// to 65535, and the uint Checksum and Flags cannot be negative.
        /// </summary>
        public struct PacketHeader {
            public int Kind;
            public byte[] Payload;
            public long Offset;
            public uint Checksum;
            public uint Flags;
            public ushort Width;
            public ushort Height;
            public ushort Depth;
            public ushort Stride;
        }
        public delegate void ObjectFiveStringCallback(object state, int code, string first, string second, string third, string fourth);
        /// <summary>
        /// Pairs a source with a count and text. The struct places no constraint between Count and
        /// Text.
        /// </summary>
        public struct RecordEntry {
            public CallbackTypes.qb Source;
            public int Count;
            public string Text;
        }
    }
    /// <summary>
    /// Holds no configuration and reads nothing from its environment.
    /// </summary>
    internal static class FeatureFlags {
        /// <summary>
        /// Always returns false because the local is never changed, so any check guarded by this
        /// call never takes its enabled branch.
        /// </summary>
        public static bool IsEnabled() {
            bool enabled = false;
            return enabled;
        }
    }
}
namespace DevOpsConnector {
    internal interface IQueryRewriter {
        /// <summary>
        /// Receives a reader together with the target table, so an implementation can change the
        /// table using column metadata.
        /// </summary>
        void Rewrite(ColumnMetaReader reader, EvdeFen.Sql.SqlTable table);
    }
    /// <summary>
    /// Extends the library's IDataAccess. SetSession takes a plain object, so the compiler does not
    /// check the session type.
    /// </summary>
    internal interface IDataAccessor : EvdeFen.Sql.IDataAccess {
        ObjectDictionary GetConnectionProperties();
        TableOptions GetTableOptions();
        string GetDriverName();
        void SetSession(object session);
    }
    internal interface IValueEvaluator {
        /// <summary>
        /// The result is typed object, so callers must cast it. The MergeOptions argument is passed
        /// along to guide the conversion.
        /// </summary>
        object ConvertValue(object value, MergeOptions options);
    }
    internal interface ITransferEngine {
        /// <summary>
        /// Writes rows from a result set into a table and reports the outcome as a MergeResult, not
        /// through exceptions in the signature.
        /// </summary>
        MergeResult WriteRows(EvdeFen.Sql.IResultSet resultSet, EvdeFen.Sql.SqlTable table, MergeOptions options);
    }
    /// <summary>
    /// Many overloads share names but differ by parameter types. For example, WriteEntry(int,
    /// string) and WriteCode(int, string) take the same types, so a caller picks between them only
    /// by method name.
    /// </summary>
    internal interface ILogWriter : ILogSink {
        void WriteEntry(int level, string message);
        void WriteEntry(string code, int level, string message);
        void WriteLevel(int level, string message);
        void WriteLevel(int level);
        void WriteCode(int code, string message);
        void Emit(string code, string message);
        void WriteLevel(int level, string code, string message);
        void Flush(string name, bool[] flags);
        void WriteEntry(string code, string module, string subModule, string message, string detail, bool force);
        void WriteCode(string name, int code, string message);
        void WriteCode(int code);
        void WriteEntry(int level, long position, int count, byte[] data);
    }
    /// <summary>
    /// Implementers must supply both generic and non-generic enumeration. Advance and Seek report
    /// success as bool instead of throwing.
    /// </summary>
    internal interface IRecordSet : System.Collections.Generic.IEnumerable<DataRow2>, System.Collections.IEnumerable {
        bool Advance();
        bool Seek(int index);
        DataRow2 GetCurrent();
        DataRow2 GetNext();
        void Attach(IRequestContext context);
        void Reset();
        void SetError(DataAccessException error);
        DataRow2 GetFirst();
        bool IsClosed();
        int GetPosition();
        void SetPosition(int position);
        int GetPageSize();
        void SetPageSize(int size);
        int GetRowCount();
        void SetRowCount(int count);
    }
    internal interface IPathResolver {
        void Register(string name, string path, string value);
        GJc Resolve(string path, int options);
    }
    internal interface IPathNavigator {
        IPathNavigator Navigate(string path);
        GJc Find(string path, int options);
    }
    internal interface IPathNavigatorEx : IPathNavigator {
        TransactionState GetState();
    }
    /// <summary>
    /// Row contract in which fields are reachable both by name and by integer index. Paired setters
    /// and getters exist for each form, and GetValues returns an array so one name can carry
    /// several values.
    /// </summary>
    internal interface DataRow2 {
        string GetAttribute(string name);
        void SetAttribute(string name, string value);
        string GetField(string name);
        string GetFieldPart(string name, int index);
        int GetFieldCount(string name);
        string[] GetNames();
        string[] GetValues(string name);
        void SetField(string name, string value);
        void InsertField(string name, string value, int position);
        void SetField(int index, string value);
        void InsertField(int index, string value, int position);
        void RemoveField(string name);
        void CopyFrom(DataRow2 row);
        void SetReadOnly(bool readOnly);
        bool IsReadOnly();
        /// <summary>
        /// The attribute and field accessors use the non-generic Hashtable and ArrayList, so
        /// element types are not enforced at compile time.
        /// </summary>
        System.Collections.Hashtable GetAttributes();
        void SetAttributes(System.Collections.Hashtable attributes);
        System.Collections.ArrayList GetFields();
        void SetFields(System.Collections.ArrayList fields);
        int IndexOf(string name);
        void AddField(string name, string value);
        void AddFieldValues(string name, System.Collections.ArrayList values);
        string GetField(int index);
        string GetFieldPart(int index, int part);
        int GetFieldCount(int index);
        string Dz(string name);
        object Dz();
        void KU(string name, string value);
        string KD(string name, int index);
        void pD(string name, string value, int index);
        void KA(string name, string value);
        int Ut(string name);
        string[] UV(string pattern);
        string[] DC();
        bool Df();
        ObjectDictionary Dm();
        string GetValue(string name);
        void SetValue(string name, string value);
        string GetString(string name);
        void Put(string name, string value);
        int GetValueCount(string name);
        string GetValueAt(string name, int index);
        string[] GetKeys();
        void SetInsert(bool insert);
        void SetColumnIndexes(ObjectDictionary columnIndexes);
        void SetValues(ChangeList values);
        void SetKeepMetadata(bool keep);
        void Ux(string name);
    }
    /// <summary>
    /// IResultSink22 declares identical members, but the types are unrelated. A class implementing
    /// only one cannot be passed where the other is expected.
    /// </summary>
    internal interface IResultSink2 {
        void Begin(IRequestContext context);
        void Write(ItemList<DataRow2> rows);
    }
    internal interface INameProvider {
        void Configure(ConfigNode node);
        void SetError(ErrorInfo error);
        string GetName();
    }
    internal interface IEventSource : IEventBase {
        void OnStart(ConfigNode node);
        void OnError(ConfigNode node, DataAccessException error);
        void OnEnd(ConfigNode node);
    }
    internal interface IErrorReporter {
        void Report(System.Exception error);
        void Report(string message);
        void ReportDetail(string code, string message);
    }
    internal interface IColumnFilter {
        void AddColumn(string name);
        void Apply(ConfigNode node, bool include);
        FormatInfo GetFormat(ConfigNode node);
    }
    internal interface IQueryEmitter {
        void Begin(string name);
        void AddParameter(string name, string type, string value);
        /// <summary>
        /// Three Build overloads differ only in the second parameter: a string array, a DataRow2,
        /// or a single string. Overload resolution picks by that argument's static type.
        /// </summary>
        string Build(string template, string[] names, string[] values);
        string Build(string template, DataRow2 row, string[] names);
        string Build(string template, string value, string[] names);
        DataRow2 GetRow(string name);
        void SetRow(string name, DataRow2 row);
    }
    internal interface IChunkWriter {
        /// <summary>
        /// WriteChunk takes an offset and count within the array, while WriteBlock passes the whole
        /// array and a flag marking the final block.
        /// </summary>
        void WriteChunk(byte[] data, string name, string type, string encoding, int offset, int count);
        void WriteBlock(byte[] data, string name, string type, string encoding, bool last);
        void WriteStatus(int code, string message);
        void WriteHeader(string name, int size, string type, int flags);
        void WriteEntry(int code, string name, string value);
        void WriteEnd(string name);
    }
    internal interface IConverter<TResult, TNode> {
        /// <summary>
        /// Generic in both result and node type. Each call gets the enclosing scope as well as the
        /// node itself.
        /// </summary>
        TResult Convert(ScopeNode<TNode> scope, TNode node);
    }
    /// <summary>
    /// As an IComparer&lt;SortKey&gt;, an implementation must return a negative, zero or positive
    /// int, for example when passed to List&lt;SortKey&gt;.Sort.
    /// </summary>
    internal interface IRowOrdering : System.Collections.Generic.IComparer<SortKey> {
        ExecutionContext GetContext();
    }
    internal interface ISlotCollection {
        /// <summary>
        /// The count is settable separately from Add, so the stored count and the number of items
        /// need not match by contract.
        /// </summary>
        int GetCount();
        void SetCount(int count);
        void Add(Diagnostic item);
        ItemList<Diagnostic> GetItems();
    }
    internal interface IRowSource2 : ResultValue {
        IRowSource2 GetChild(int index);
        int GetDepth();
        bool HasMore();
    }
    /// <summary>
    /// The overload with offset and count writes part of the buffer. The single-argument overload
    /// takes the whole array.
    /// </summary>
    internal interface IBufferWriter {
        void Write(char[] buffer);
        void Write(char[] buffer, int offset, int count);
        void Flush();
        void Close();
    }
    internal interface IVisitorSink {
        void Enter(IRequestContext context);
        void Leave(IRequestContext context);
    }
    /// <summary>
    /// Both delegates take a ConfigNode. RowFilter also receives the error and returns bool, so the
    /// caller learns whether to keep going.
    /// </summary>
    internal delegate void ColumnCallback(ConfigNode node);
    internal delegate bool RowFilter(DataAccessException error, ConfigNode node);
    /// <summary>
    /// Value type: each assignment copies the name, alias, type name, size, CLR type and comment
    /// together.
    /// </summary>
    internal struct ColumnDescriptor2 {
        public string Name;
        public string Alias;
        public string TypeName;
        public int Size;
        public System.Type ClrType;
        public string Comment;
    }
    internal interface ITextEmitter {
        void WriteText(string text);
        void WriteLine(string text);
        void WriteIndented(int indent, string text);
        void WriteComment(string text);
        void WriteRaw(string text);
    }
    internal interface ITranscriptSource {
        Transcript GetTranscript();
        void Record(ConfigNode node);
    }
    internal interface IStringSource {
        /// <summary>
        /// Pure accessor set, except SetValue at the end, which is the only mutating member.
        /// </summary>
        bool IsEmpty();
        bool Contains(string name);
        string GetName();
        string[] GetKeys();
        string GetValue(string name);
        string GetDefault();
        string[] GetSections();
        string GetSetting(string name);
        string GetHost();
        string GetUser();
        string GetPath();
        string Resolve(string name);
        string[] GetOptions();
        int GetCount();
        string GetPrefix();
        string GetSuffix();
        string GetVersion();
        string[] Split(string value);
        string GetDescription();
        ColumnSpec GetColumnSpec();
        string Expand(string value);
        string[] GetNames();
        string[] GetList(string name);
        string Quote(string value);
        string Escape(string value);
        string[] GetExtensions();
        string[] GetAliases();
        string GetHeader();
        string GetLabel();
        string GetBody();
        void SetValue(string value);
    }
    internal interface IPropertyBag {
        string GetName();
        IStringSource GetStrings();
        ICursor GetCursor();
        IKeyValueStore GetStore();
        string GetId();
        bool IsReadOnly();
        bool Contains(string name);
        string GetString(string name);
        /// <summary>
        /// Get returns object while GetString returns string, so typed access needs the string
        /// overload or a cast.
        /// </summary>
        object Get(string name);
        void Set(string name, object value);
        ResolveResult Resolve(string name, ConfigNode node);
    }
    internal interface IKeyValueStore {
        string[] GetKeys();
        string Get(string key);
        void Set(string key, string value);
    }
    /// <summary>
    /// Two Seek overloads: one with only a position, one with a position plus a name.
    /// </summary>
    internal interface ICursor {
        void SetProperty(string name, string value);
        void AddProperty(string name, string value);
        void Reset();
        void Seek(int position, string name);
        bool IsOpen();
        void Seek(int position);
        int GetPosition();
        void Open(string name);
        void Execute(string command);
        void Log(string message);
        void Write(byte[] buffer, int offset, int count);
        void SetAutoFlush(bool autoFlush);
        string GetState();
    }
    internal interface IResultSink22 {
        void Begin(IRequestContext context);
        void Write(ItemList<DataRow2> rows);
    }
    internal interface ISessionFilter {
        /// <summary>
        /// The returned bool decides acceptance for a given session and name.
        /// </summary>
        bool Accept(SessionContext session, string name);
    }
}
