using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace bj210Q {
    /// <summary>
    /// CreateSchema: lists a table's columns (as ListColumns does) and writes them as a table
    /// script, FileName or TableName.rsd in FileLocation.
    /// </summary>
    class CreateSchemaOperation : IOperationStep {
        public string GetResultName() { return ""; }

        /// <summary>
        /// TableName is required. FileName takes precedence; without it the path is FileLocation
        /// combined with "&lt;TableName&gt;.rsd".
        /// </summary>
        public void RunStep(OperationContext context) {
            string table = context.GetSetting("TableName");
            if (Vo.IsNullOrEmpty(table)) {
                throw ErrorFactory.Create("500", "'{0}' is required for this operation.", new object[] { "TableName" });
            }
            string file = context.GetSetting("FileName");
            if (Vo.IsNullOrEmpty(file)) {
                string folder = context.GetSetting("FileLocation");
                if (Vo.IsNullOrEmpty(folder)) {
                    throw ErrorFactory.Create("500", "'{0}' or '{1}' is required for this operation.", new object[] { "FileName", "FileLocation" });
                }
                file = Path.Combine(folder, table + ".rsd");
            }
            // ListColumns runs with this operation's own settings, so the same TableName selects
            // the table.
            var columns = context.RunAndCollect(new ListColumnsOperation(), context.GetSettings());

            XNamespace api = "http://apiscript.com/ns?v1";
            XNamespace xs = "http://www.evdefen.com/ns/rsbscript/2";
            XNamespace other = "http://apiscript.com/other?v1";
            var info = new XElement(api + "info", new XAttribute("title", table), new XAttribute("desc", ""));
            foreach (var column in columns) {
                var attr = new XElement("attr", new XAttribute("name", column.GetValue("ColumnName")));
                if (!Vo.ao(column.GetValue("DataType"), "string")) {
                    attr.Add(new XAttribute(xs + "type", column.GetValue("DataType")));
                }
                if (Vo.ToBool(column.GetValue("ReadOnly"), false)) {
                    attr.Add(new XAttribute("readonly", "true"));
                }
                var names = column.GetNames();
                for (int i = 0; i < names.Count; i++) {
                    // Names and values are parallel lists. Each non-empty "other:" value becomes
                    // an attribute in the other namespace with the 6-character prefix removed, so
                    // "other:path" gives the local name "path".
                    if (names[i].StartsWith("other:") && !Vo.IsNullOrEmpty(column.GetValues()[i])) {
                        attr.Add(new XAttribute(other + names[i].Substring(6), column.GetValues()[i]));
                    }
                }
                info.Add(attr);
            }
            var script = new XElement(api + "script",
                new XAttribute(XNamespace.Xmlns + "api", api.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "xs", xs.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "other", other.NamespaceName),
                info,
                new XElement(api + "script", new XAttribute("method", "GET"),
                    new XElement(api + "call", new XAttribute("op", "melmetro.jiraadoopsSelect"), new XElement(api + "push"))));
            // Save overwrites any existing file at this path.
            script.Save(file);
            // FileData holds the path written, not the file's contents.
            context.SetOutputValue("FileData", file);
            context.SetOutputValue("Result", "Success");
            // One row is pushed for each schema written.
            context.PushRow();
        }
    }
}
