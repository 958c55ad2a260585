using System;

namespace dho210N {
  /// <summary>Written from its callers in this part; its members are compile-only (plain, no behaviour yet).</summary>
  internal class JsonResultWriter {
    public JsonResultWriter(params object[] a){} public JsonResultWriter(){}
    public static dynamic UserDefinedMode;
    public dynamic GetPendingRowCount(params object[] a) { return null; }
    public dynamic GetSchemaValues(params object[] a) { return null; }
    public dynamic EndElement(params object[] a) { return null; }
    public dynamic SetPushSingleAttrValue(params object[] a) { return null; }
    public dynamic SetHasSchema(params object[] a) { return null; }
    public dynamic SetResetColumns(params object[] a) { return null; }
    public dynamic SetSupportChildPaging(params object[] a) { return null; }
    public dynamic SetAggregateSchema(params object[] a) { return null; }
    public dynamic SetAggregateFormat(params object[] a) { return null; }
    public dynamic SetReplicationMode(params object[] a) { return null; }
    public dynamic SetSubRepeatPath(params object[] a) { return null; }
    public dynamic SetIsSubRepeatUseOther(params object[] a) { return null; }
    public dynamic SetPushRepeatElement(params object[] a) { return null; }
    public dynamic SetSchema(params object[] a) { return null; }
    public dynamic Close(params object[] a) { return null; }
    public dynamic SetContentType(params object[] a) { return null; }
    public dynamic SetJsonContent(params object[] a) { return null; }
    public dynamic currentPath;
    public dynamic currentText;
    public dynamic currentRow;
    public dynamic inRepeatElement;
    public dynamic columnIndexes;
  }
}
