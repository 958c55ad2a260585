using System;
using System.Collections.Generic;

namespace EvdeFen.Script
{
    /// <summary>
    /// Runs the keywords of one script in a context. A name "item.attr" reads or sets an attribute
    /// of a named item; a bare name uses the current item, which is _input at the top of the script
    /// and the row at hand inside a call. _index and _value are the position (from 1) and value
    /// inside an enum. An input item that holds "@info" asks for the script's info block only
    /// (RunInfo): nothing else in the script runs.
    /// </summary>
    internal class ScriptRunner
    {
        private readonly ScriptDocument script;
        private readonly ScriptContext context;
        private readonly Dictionary<string, string> variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private ScriptItem current;
        private int row;

        public ScriptRunner(ScriptDocument script, ScriptContext context)
        {
            this.script = script;
            this.context = context;
        }

        /// <summary>
        /// Fills the inputs the info block gives a default and the caller left empty (single-valued
        /// inputs only: not "Name#" or "OAuthParam:*"), then runs the keywords.
        /// </summary>
        public void Run()
        {
            current = context.GetInputItem();
            if (current.GetAttrCount("@info") > 0)
            {
                RunInfo();
                return;
            }
            foreach (ScriptInfoField input in script.Info.Inputs)
            {
                string value = input.Get("default");
                if (value != null && !string.IsNullOrEmpty(input.Name) && input.Name.IndexOfAny(new[] { '#', '*' }) < 0
                    && string.IsNullOrEmpty(current.GetAttr(input.Name)))
                {
                    current.SetAttr(input.Name, value);
                }
            }
            RunChildren(script.Root);
        }

        private void RunChildren(ScriptNode node)
        {
            foreach (ScriptNode child in node.Children)
            {
                RunNode(child);
            }
        }

        private void RunNode(ScriptNode node)
        {
            switch (node.LocalName.ToLowerInvariant())
            {
                case "info":
                    break;
                case "script":
                    string method = node.Attr("method");
                    if (method == null || string.Equals(method, context.Method, StringComparison.OrdinalIgnoreCase))
                    {
                        RunChildren(node);
                    }
                    break;
                case "set":
                    Set(node);
                    break;
                case "setc":
                    SetContent(node);
                    break;
                case "call":
                    Call(node, false);
                    break;
                case "push":
                    Push(node);
                    break;
                case "check":
                case "if":
                    if (!string.IsNullOrEmpty(Read(Name(node, "attr"))))
                    {
                        RunChildren(node);
                    }
                    break;
                case "equals":
                    if (string.Equals(Read(Name(node, "attr")), Evaluate(node.Attr("value")) ?? "", StringComparison.Ordinal))
                    {
                        RunChildren(node);
                    }
                    break;
                case "enum":
                    Enumerate(node);
                    break;
                case "first":
                    if (row == 1)
                    {
                        RunChildren(node);
                    }
                    break;
                case "map":
                    Map(node);
                    break;
                case "throw":
                    throw new ScriptException(script.Name, Evaluate(node.Attr("code")), Evaluate(node.Attr("desc", "description")));
                default:
                    throw Error("Unknown keyword <" + node.Name + ">.");
            }
        }

        private void Set(ScriptNode node)
        {
            string name = Name(node, "attr");
            string value = Evaluate(node.Attr("value")) ?? "";
            string itemName = node.Attr("item");
            if (itemName != null)
            {
                Item(itemName).SetAttr(name, value);
                return;
            }
            string attr;
            Locate(name, true, out attr).SetAttr(attr, value);
        }

        /// <summary>
        /// setc sets the attribute to the text written inside the element, as written: the text is
        /// a request body that its writer escapes for XML only (010's XmlSchemaCreator), so its
        /// brackets are not references.
        /// </summary>
        private void SetContent(ScriptNode node)
        {
            string attr;
            Locate(Name(node, "attr"), true, out attr).SetAttr(attr, node.Text);
        }

        /// <summary>
        /// Pushes the info block as rows: first the script's own row (info:type SUMMARY, with
        /// info:title, info:description, info:methods - the methods of its method blocks, GET for a
        /// script without any - and its other settings), then a row per field, info:type "data"
        /// for an attr, "input" or "output" for a procedure's inputs and outputs, with info:name,
        /// info:datatype (xs:type, string by default), info:iskey (key), info:isreadonly
        /// (readonly), info:description (desc), info:X for every other plain setting X and
        /// prefixed settings (other:filterable) under their own names.
        /// </summary>
        private void RunInfo()
        {
            ScriptItem summary = context.CreateItem();
            summary.SetAttr("info:type", "SUMMARY");
            summary.SetAttr("info:title", script.Info.Title ?? "");
            summary.SetAttr("info:description", script.Info.Description ?? "");
            summary.SetAttr("info:methods", Methods());
            if (script.Info.Settings != null)
            {
                AddSettings(summary, script.Info.Settings);
            }
            context.PushItem(summary);
            PushFields(script.Info.Attrs, "data");
            PushFields(script.Info.Inputs, "input");
            PushFields(script.Info.Outputs, "output");
        }

        private void PushFields(List<ScriptInfoField> fields, string type)
        {
            foreach (ScriptInfoField field in fields)
            {
                ScriptItem item = context.CreateItem();
                item.SetAttr("info:type", type);
                item.SetAttr("info:datatype", field.Get("xs:type") ?? "string");
                AddSettings(item, field);
                context.PushItem(item);
            }
        }

        private static void AddSettings(ScriptItem item, ScriptInfoField field)
        {
            foreach (string setting in field.Names)
            {
                string value = field.Get(setting);
                switch (setting.ToLowerInvariant())
                {
                    case "title":
                    case "xs:type":
                        break;
                    case "desc":
                    case "description":
                        item.SetAttr("info:description", value);
                        break;
                    case "key":
                        item.SetAttr("info:iskey", value);
                        break;
                    case "readonly":
                        item.SetAttr("info:isreadonly", value);
                        break;
                    default:
                        if (!setting.StartsWith("xmlns", StringComparison.OrdinalIgnoreCase))
                        {
                            item.SetAttr(setting.IndexOf(':') < 0 ? "info:" + setting : setting, value);
                        }
                        break;
                }
            }
        }

        private string Methods()
        {
            List<string> methods = new List<string>();
            foreach (ScriptNode child in script.Root.Children)
            {
                string method = string.Equals(child.LocalName, "script", StringComparison.OrdinalIgnoreCase) ? child.Attr("method") : null;
                if (!string.IsNullOrEmpty(method) && !methods.Contains(method.ToUpperInvariant()))
                {
                    methods.Add(method.ToUpperInvariant());
                }
            }
            return methods.Count == 0 ? "GET" : string.Join(",", methods.ToArray());
        }

        /// <summary>
        /// Runs the operation with the named input item (the current item when none is named). Each
        /// row it pushes becomes the current item, and the item named by out/output, while the
        /// keywords inside the call run; after the call that name means what it meant before. With
        /// pushRows the rows go straight to the sink.
        /// </summary>
        private void Call(ScriptNode node, bool pushRows)
        {
            string operation = Evaluate(Required(node, "op"));
            string inName = node.Attr("in", "input");
            ScriptItem input = inName == null ? current : Item(inName);
            string outName = node.Attr("out", "output");
            string prefix = node.Attr("ignoreprefix");
            int count = 0;
            ScriptItem outerOut = outName == null ? null : context.GetItem(outName);
            try
            {
                context.Call(operation, input, received => Row(node, received, prefix, outName, pushRows, ++count));
            }
            finally
            {
                if (outName != null)
                {
                    context.SetItem(outName, outerOut);
                }
            }
        }

        private void Row(ScriptNode node, ScriptItem received, string prefix, string outName, bool pushRows, int count)
        {
            ScriptItem rowItem = string.IsNullOrEmpty(prefix) ? received : StripPrefix(received, prefix);
            if (pushRows)
            {
                context.PushItem(rowItem);
                return;
            }
            if (outName != null)
            {
                context.SetItem(outName, rowItem);
                rowItem = context.GetItem(outName);
            }
            ScriptItem outerItem = current;
            int outerRow = row;
            current = rowItem;
            row = count;
            try
            {
                RunChildren(node);
            }
            finally
            {
                current = outerItem;
                row = outerRow;
            }
        }

        private void Push(ScriptNode node)
        {
            if (node.Attr("op") != null)
            {
                Call(node, true);
                return;
            }
            string itemName = node.Attr("item");
            ScriptItem item = itemName == null ? current : context.GetItem(itemName);
            if (item == null)
            {
                throw Error("The item " + itemName + " to push is not defined.");
            }
            context.PushItem(item);
        }

        private void Enumerate(ScriptNode node)
        {
            List<string> values = new List<string>();
            string list = node.Attr("list");
            if (list != null)
            {
                string text = Evaluate(list);
                if (!string.IsNullOrEmpty(text))
                {
                    values.AddRange(text.Split(new string[] { node.Attr("separator") ?? "," }, StringSplitOptions.None));
                }
            }
            else
            {
                string attr;
                ScriptItem item = Locate(Name(node, "attr"), false, out attr);
                int total = item == null ? 0 : item.GetAttrCount(attr);
                for (int i = 0; i < total; i++)
                {
                    values.Add(item.GetAttr(attr, i));
                }
            }
            string outerIndex, outerValue;
            bool hadIndex = variables.TryGetValue("_index", out outerIndex);
            bool hadValue = variables.TryGetValue("_value", out outerValue);
            try
            {
                for (int i = 0; i < values.Count; i++)
                {
                    variables["_index"] = (i + 1).ToString();
                    variables["_value"] = values[i];
                    RunChildren(node);
                }
            }
            finally
            {
                Restore("_index", hadIndex, outerIndex);
                Restore("_value", hadValue, outerValue);
            }
        }

        /// <summary>
        /// map="* = properties:*" builds the item named by to from the attributes of from: each
        /// attribute properties:X becomes X. Pairs are separated by commas; a pair without '*' copies
        /// one attribute.
        /// </summary>
        private void Map(ScriptNode node)
        {
            ScriptItem from = context.GetItem(Required(node, "from")) ?? context.CreateItem();
            string toName = Required(node, "to");
            context.SetItem(toName, context.CreateItem());
            ScriptItem to = context.GetItem(toName);
            foreach (string pair in Required(node, "map").Split(','))
            {
                int equals = pair.IndexOf('=');
                if (equals < 0)
                {
                    throw Error("The map \"" + pair.Trim() + "\" has no '='.");
                }
                string target = pair.Substring(0, equals).Trim();
                string source = pair.Substring(equals + 1).Trim();
                if (!source.EndsWith("*"))
                {
                    CopyValues(from, source, to, target);
                    continue;
                }
                string sourcePrefix = source.Substring(0, source.Length - 1);
                string targetPrefix = target.TrimEnd('*');
                foreach (string name in from.ListAttrs(source))
                {
                    CopyValues(from, name, to, targetPrefix + name.Substring(sourcePrefix.Length));
                }
            }
        }

        private ScriptItem StripPrefix(ScriptItem item, string prefix)
        {
            ScriptItem stripped = context.CreateItem();
            string marker = prefix + ":";
            foreach (string name in item.ListAttrs())
            {
                string target = name.StartsWith(marker, StringComparison.OrdinalIgnoreCase) ? name.Substring(marker.Length) : name;
                CopyValues(item, name, stripped, target);
            }
            return stripped;
        }

        private static void CopyValues(ScriptItem from, string fromName, ScriptItem to, string toName)
        {
            int total = from.GetAttrCount(fromName);
            if (total == 0)
            {
                return;
            }
            to.ClearAttrs(toName);
            for (int i = 0; i < total; i++)
            {
                to.AppendAttr(toName, from.GetAttr(fromName, i));
            }
        }

        private string Read(string name)
        {
            string value;
            if (variables.TryGetValue(name, out value))
            {
                return value;
            }
            string attr;
            ScriptItem item = Locate(name, false, out attr);
            return item == null ? null : item.GetAttr(attr);
        }

        /// <summary>
        /// "global.url" gives the item global and the attribute url; "authMode" gives the current
        /// item. With create, a named item that does not exist yet is made.
        /// </summary>
        private ScriptItem Locate(string name, bool create, out string attr)
        {
            int dot = name.IndexOf('.');
            if (dot <= 0)
            {
                attr = name;
                return current;
            }
            attr = name.Substring(dot + 1);
            string itemName = name.Substring(0, dot);
            return create ? Item(itemName) : context.GetItem(itemName);
        }

        private ScriptItem Item(string name)
        {
            ScriptItem item = context.GetItem(name);
            if (item == null)
            {
                context.SetItem(name, context.CreateItem());
                item = context.GetItem(name);
            }
            return item;
        }

        private string Name(ScriptNode node, string attribute)
        {
            return Evaluate(Required(node, attribute));
        }

        private string Required(ScriptNode node, string attribute)
        {
            string value = node.Attr(attribute);
            if (string.IsNullOrEmpty(value))
            {
                throw Error("The keyword <" + node.Name + "> needs the attribute " + attribute + ".");
            }
            return value;
        }

        private string Evaluate(string text)
        {
            return ScriptExpression.Evaluate(text, Read, script.Name);
        }

        private void Restore(string name, bool had, string value)
        {
            if (had)
            {
                variables[name] = value;
            }
            else
            {
                variables.Remove(name);
            }
        }

        private ScriptException Error(string message)
        {
            return new ScriptException(script.Name, message);
        }
    }
}
