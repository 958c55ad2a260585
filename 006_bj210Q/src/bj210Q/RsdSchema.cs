using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace bj210Q {
    /// <summary>
    /// Reads the columns of a table script (an .rsd file beside the assembly, in Tables/): each
    /// attr of its info block is a column, with its other:* extra info.
    /// </summary>
    static class RsdSchema {
        /// <summary>The path of a table script in Tables/ beside the assembly.</summary>
        public static string PathOf(string fileName) {
            string folder = Folder();
            string path = Path.Combine(folder, fileName);
            if (!File.Exists(path) && Directory.Exists(folder)) {
                // Table names are not case-sensitive: "issuetypes" is IssueTypes.rsd.
                path = Directory.GetFiles(folder, "*.rsd").FirstOrDefault(f => string.Equals(Path.GetFileName(f), fileName, StringComparison.OrdinalIgnoreCase)) ?? path;
            }
            return path;
        }

        private static string Folder() {
            return Path.Combine(Path.GetDirectoryName(new Uri(typeof(RsdSchema).Assembly.CodeBase).LocalPath), "Tables", "bj210Q");
        }

        /// <summary>
        /// The tables with a script of their own (TableName.rsd; the *Internal.rsd files hold the
        /// columns of tables listed by name): views when the script only reads (a GET block alone).
        /// </summary>
        public static IEnumerable<ListedTable> Tables(bool views) {
            if (!Directory.Exists(Folder())) {
                yield break;
            }
            foreach (string path in Directory.GetFiles(Folder(), "*.rsd").OrderBy(f => f, StringComparer.OrdinalIgnoreCase)) {
                if (Path.GetFileNameWithoutExtension(path).EndsWith("Internal", StringComparison.OrdinalIgnoreCase)) {
                    continue;
                }
                var doc = XDocument.Load(path);
                bool readOnly = doc.Root.Elements().Where(e => e.Name.LocalName == "script").All(e => Vo.ao((string)e.Attribute("method"), "GET"));
                if (readOnly != views) {
                    continue;
                }
                var table = new ListedTable(Path.GetFileNameWithoutExtension(path));
                var info = doc.Root.Elements().FirstOrDefault(e => e.Name.LocalName == "info");
                table.SV(info == null ? null : (string)info.Attribute("desc"));
                yield return table;
            }
        }

        /// <summary>Whether the table has a script of its own (TableName.rsd).</summary>
        public static bool Exists(string fileName) {
            return File.Exists(PathOf(fileName));
        }

        /// <summary>
        /// The inputs (attr, value) that the script's block for the method (GET, POST, MERGE,
        /// DELETE) sets before it calls the operation; none when there is no script.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> Inputs(string fileName, string method) {
            if (!Exists(fileName)) {
                yield break;
            }
            var doc = XDocument.Load(PathOf(fileName));
            foreach (var block in doc.Root.Elements().Where(e => e.Name.LocalName == "script" && Vo.ao((string)e.Attribute("method"), method))) {
                foreach (var set in block.Elements().Where(e => e.Name.LocalName == "set")) {
                    yield return new KeyValuePair<string, string>((string)set.Attribute("attr"), (string)set.Attribute("value"));
                }
            }
        }

        public static IEnumerable<ListedColumn> Columns(string fileName) {
            string path = PathOf(fileName);
            if (!File.Exists(path)) {
                throw new Eq("500", "The table script '" + fileName + "' was not found.");
            }
            XNamespace other = "http://apiscript.com/other?v1";
            var doc = XDocument.Load(path);
            foreach (var attr in doc.Descendants().Where(e => e.Name.LocalName == "attr")) {
                var column = new ListedColumn((string)attr.Attribute("name"));
                column.A = (string)attr.Attributes().FirstOrDefault(a => a.Name.LocalName == "type" && a.Name.Namespace != XNamespace.None) ?? "string";
                column.cgs = Vo.ToBool((string)attr.Attribute("readonly"), false);
                foreach (var a in attr.Attributes()) {
                    if (a.Name.Namespace == other) {
                        column.t("other:" + a.Name.LocalName, a.Value);
                    } else if (a.Name.Namespace == XNamespace.None && (a.Name.LocalName == "key" || a.Name.LocalName == "desc" || a.Name.LocalName == "IsPseudoColumn")) {
                        column.t(a.Name.LocalName, a.Value);
                    }
                }
                yield return column;
            }
        }
    }
}
