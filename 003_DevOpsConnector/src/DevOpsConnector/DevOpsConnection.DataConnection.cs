using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
  // DevOpsConnection (DevOpsConnection.cs) under the other names its callers use.
  internal partial class DevOpsConnection {
    public bool Vf(string name, bool defaultValue) { return GetBoolConnectionProperty(name, defaultValue); }
    public void e(string message, int level, string module, string subModule) { LogMessage(message, level, module, subModule); }
    public void VC(Exception error, int level) { LogException(error, level); }
    public bool xV(DbOptions option, bool defaultValue) { return GetBoolOption(option, defaultValue); }
    public bool XX(DbOptions option) { return IsOptionEnabled(option); }
    public string[] Xk(DbOptions option) { return GetStringArrayOption(option); }
    public object xz(DbOptions option) { return GetRawOption(option); }
    public bool XJ(uint feature) { return HasCapability(feature); }
    public bool pt(string operation) { return IsFeatureEnabled(operation); }
    public bool bP() { return IsUpperCaseIdentifiers(); }
    public string PW() { return GetLocation(); }
    /// <summary>
    /// This public pV returns the source time formats, while DataConnection.pV(Type) returns an
    /// extension instance.
    /// </summary>
    public SourceDataTimeFormats pV() { return GetSourceTimeFormats(); }
    public DataSource pA() { return GetQueryCache(); }
    /// <summary>
    /// Pv reads the "Offline" connection property and is false when it is unset.
    /// </summary>
    public bool Pv() { return GetBoolConnectionProperty("Offline", false); }
    public ColumnTypeResolver Pr() { return GetMetadataBuilder(); }
    public IDataAccess xm(bool forWrite) { return CreateCacheDataAccess(forWrite); }
    public TableInfo[] Q(string catalog, string schema, string table, ExpansionOptions options) { return QueryTableInfos(catalog, schema, table, options); }
    public TableInfo[] F(string catalog, string schema, string view, ExpansionOptions options) { return QueryViewInfos(catalog, schema, view, options); }
    public ParameterInfoList I(string catalog, string schema, string procedure) { return QueryProcedureParameters(catalog, schema, procedure); }
    public PrimaryKeyInfo[] X(string catalog, string schema, string table) { return GetPrimaryKeys(catalog, schema, table); }
    public ProcedureDescriptor S(string catalog, string schema, string procedure, bool includeHidden) { return QueryProceduresInternal(catalog, schema, procedure, includeHidden); }

    public TableInfoCollection P(string catalog, string schema, string table) { return QueryTables(catalog, schema, table); }
    public bool PS() { throw new NotImplementedException("DevOpsConnection.PS"); }
    public dynamic GetSettings(params object[] args) { throw new NotImplementedException("DevOpsConnection.GetSettings"); }
    public dynamic Vm(params object[] args) { throw new NotImplementedException("DevOpsConnection.Vm"); }
    public dynamic xC(params object[] args) { throw new NotImplementedException("DevOpsConnection.xC"); }

    /// <summary>
    /// These four are explicit implementations, so they can be called only through a DataConnection
    /// reference.
    /// </summary>
    NormalizationOption DataConnection.pK() { return GetNormalizationOption(); }
    object DataConnection.pV(Type type) { return GetExtensionInstance(type); }
    uint DataConnection.pr() { return GetCapabilityMask(); }
    IDataAccess DataConnection.xf() { return GetDataAccess(); }
  }
}
