using System.Collections;
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace SalesforceConnector
{
    /// <summary>
    /// Reads a JSON reply: every element found at the record path (the last path given; "/json"
    /// is the document) is flattened into the context's output row and handed to the handler
    /// (or pushed when there is none). Nested objects give "parent_child" names, arrays give
    /// multi-valued attributes. Errors found at the error paths are kept in the error map.
    /// </summary>
    internal class BatchRequestBuilder
    {
        private readonly CommandContext context;
        private ItemList<string> recordPaths = new ItemList<string>();
        private IJsonResponseHandler handler;
        private ErrorPathMap errorMap;
        private ColumnMap columnMap;

        public BatchRequestBuilder(CommandContext context)
        {
            this.context = context;
        }

        public void k(ItemList<string> paths) { recordPaths = paths; }

        public void SetRecordPaths(ItemList<string> paths) { recordPaths = paths; }

        public void o(IJsonResponseHandler responseHandler) { handler = responseHandler; }

        public void SetHandler(IJsonResponseHandler responseHandler) { handler = responseHandler; }

        public void Q(ErrorPathMap map) { errorMap = map; }

        public void SetErrorMap(ErrorPathMap map) { errorMap = map; }

        public void SetColumnMap(ColumnMap map) { columnMap = map; }

        /// <summary>Reads the reply text; throws the error the reply carries, if any.</summary>
        public void Parse(string json)
        {
            // Without raising MaxJsonLength, the serializer's default of 2,097,152 characters
            // would reject large replies.
            object document = new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.DeserializeObject(json);
            ApiException error = FindError(document);
            // Errors are checked before any record is read, so no row is ended for a reply that
            // carries one. The error map records it before the throw.
            if (error != null)
            {
                if (errorMap != null) errorMap.SetError(error);
                throw error;
            }
            // Only the last record path counts; with none, "/json" takes the whole document.
            string recordPath = recordPaths.Count == 0 ? "/json" : recordPaths.ItemAt(recordPaths.Count - 1);
            foreach (object record in Select(document, recordPath))
            {
                DataRow2 row = context.GetCurrentRow();
                row.dm(false);
                Flatten(row, "", record);
                if (columnMap != null)
                {
                    foreach (DictionaryEntry entry in columnMap)
                    {
                        string path = (string)entry.Key;
                        // Mapped paths under the record path are copied to their mapped name,
                        // using Flatten's underscore naming. With record path "/json/records",
                        // "/json/records/Owner/Name" reads "Owner_Name". Paths outside the record
                        // path are ignored.
                        if (path.StartsWith(recordPath + "/"))
                        {
                            string name = path.Substring(recordPath.Length + 1).Replace('/', '_');
                            row.SetValue((string)entry.Value, row.GetValue(name));
                        }
                    }
                }
                if (handler != null) handler.OnJsonRecord(context);
                else context.EndRow();
            }
        }

        public static IEnumerable<object> Select(object document, string path)
        {
            List<object> current = new List<object> { document };
            // The first step names the document itself and is skipped, so "/json/records" looks up
            // "records" at the top level. Arrays met on the way are expanded into their elements.
            // Non-objects and missing keys drop out.
            string[] steps = path.Trim('/').Split('/');
            for (int i = 1; i < steps.Length; i++)
            {
                List<object> next = new List<object>();
                foreach (object node in current)
                {
                    Dictionary<string, object> map = node as Dictionary<string, object>;
                    object value;
                    if (map == null || !map.TryGetValue(steps[i], out value)) continue;
                    object[] array = value as object[];
                    if (array != null) next.AddRange(array);
                    else next.Add(value);
                }
                current = next;
            }
            // A path of a single step over a top-level array yields the array's elements, not the
            // array as one node.
            if (steps.Length == 1)
            {
                object[] rootArray = document as object[];
                if (rootArray != null) return rootArray;
            }
            return current;
        }

        private ApiException FindError(object document)
        {
            if (errorMap == null) return null;
            // For a non-empty top-level array, errors are looked for in the first element only.
            object node = document is object[] && ((object[])document).Length > 0 ? ((object[])document)[0] : document;
            foreach (string path in errorMap.CodePaths)
            {
                string code = First(node, path);
                if (code == null) continue;
                string message = null;
                foreach (string messagePath in errorMap.MessagePaths)
                {
                    // The first message path with a value wins. With none, the text is "[CODE] "
                    // with nothing after it.
                    message = message ?? First(node, messagePath);
                }
                return new ApiException(code, "[" + code + "] " + message);
            }
            return null;
        }

        private static string First(object node, string path)
        {
            // "[0]" and "[1]" are stripped because Select already expands arrays. Only the first
            // match is read, and an object there counts as no value.
            foreach (object value in Select(node, path.Replace("[1]", "").Replace("[0]", "")))
            {
                return value == null || value is Dictionary<string, object> ? null : System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            return null;
        }

        public static void Flatten(DataRow2 row, string prefix, object value)
        {
            Dictionary<string, object> map = value as Dictionary<string, object>;
            if (map != null)
            {
                foreach (KeyValuePair<string, object> entry in map)
                {
                    object[] array = entry.Value as object[];
                    if (array != null)
                    {
                        // Each array element goes through Ih under one name. {"tags":["a","b"]}
                        // gives "tags" twice, and {"lines":[{"id":1}]} gives "lines_id". Deeper
                        // values in those elements are written as JSON text.
                        foreach (object item in array)
                        {
                            Dictionary<string, object> child = item as Dictionary<string, object>;
                            if (child != null)
                            {
                                foreach (KeyValuePair<string, object> field in child)
                                {
                                    row.Ih(prefix + entry.Key + "_" + field.Key, Text(field.Value));
                                }
                            }
                            else
                            {
                                row.Ih(prefix + entry.Key, Text(item));
                            }
                        }
                    }
                    else if (entry.Value is Dictionary<string, object>)
                    {
                        // {"Owner":{"Name":"x"}} gives "Owner_Name"; nesting adds one "_" per
                        // level.
                        Flatten(row, prefix + entry.Key + "_", entry.Value);
                    }
                    else
                    {
                        row.SetValue(prefix + entry.Key, Text(entry.Value));
                    }
                }
                return;
            }
            // A top-level scalar is named "value". Otherwise the prefix without its trailing "_"
            // is the name.
            row.SetValue(prefix.Length == 0 ? "value" : prefix.TrimEnd('_'), Text(value));
        }

        private static string Text(object value)
        {
            if (value == null) return null;
            // Lower-case, where Convert would give "True"/"False". Numbers use the invariant
            // culture, so 1.5 is always "1.5".
            if (value is bool) return (bool)value ? "true" : "false";
            if (value is Dictionary<string, object> || value is object[]) return new JavaScriptSerializer().Serialize(value);
            return System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
