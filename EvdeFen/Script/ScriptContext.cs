using System;
using System.Collections.Generic;
using System.IO;

namespace EvdeFen.Script
{
    /// <summary>
    /// The context a script or an operation runs in: its input item, the output item it fills and
    /// pushes, the sink that receives pushed rows, and the objects, services and operations shared
    /// with every context called from it. Each part derives its own context from this class (or
    /// from ScriptContext&lt;TItem&gt;) and overrides Execute to run its own operation type.
    /// </summary>
    public class ScriptContext
    {
        private ScriptItem inputItem;
        private ScriptItem outputItem;
        private Action<ScriptItem> sink;
        private Dictionary<string, object> objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, object> services = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, ScriptItem> items = new Dictionary<string, ScriptItem>(StringComparer.OrdinalIgnoreCase);

        public ScriptContext()
        {
            Method = "GET";
            Operations = new ScriptOperationRegistry();
        }

        /// <summary>
        /// Picks the method blocks of a table script: GET, POST, MERGE, DELETE...
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// The script being run, named in the errors the runtime throws.
        /// </summary>
        public string ScriptName { get; set; }

        /// <summary>
        /// The folder MapPath resolves relative paths against; the current folder when null.
        /// </summary>
        public string BaseDirectory { get; set; }

        public ScriptOperationRegistry Operations { get; set; }

        public ScriptItem GetInputItem()
        {
            if (inputItem == null)
            {
                inputItem = NewItem();
            }
            return inputItem;
        }

        public void SetInputItem(ScriptItem item)
        {
            inputItem = Adopt(item);
        }

        public ScriptItem GetOutputItem()
        {
            if (outputItem == null)
            {
                outputItem = NewItem();
            }
            return outputItem;
        }

        /// <summary>
        /// Where pushed rows go. Without a sink, pushed rows are dropped.
        /// </summary>
        public void SetSink(Action<ScriptItem> rowSink)
        {
            sink = rowSink;
        }

        public string GetInput(string name)
        {
            return GetInputItem().GetAttr(name);
        }

        public string GetInput(string name, int index)
        {
            return GetInputItem().GetAttr(name, index);
        }

        public int GetInputCount(string name)
        {
            return GetInputItem().GetAttrCount(name);
        }

        public void SetOutput(string name, string value)
        {
            GetOutputItem().SetAttr(name, value);
        }

        /// <summary>
        /// Hands a copy of the output item to the sink and empties the output item for the next row.
        /// </summary>
        public void PushItem()
        {
            PushItem(GetOutputItem());
            GetOutputItem().ClearAttrs(null);
        }

        /// <summary>
        /// Hands a copy of item to the sink.
        /// </summary>
        public void PushItem(ScriptItem item)
        {
            if (sink != null)
            {
                sink(CopyItem(item));
            }
        }

        public ScriptItem CreateItem()
        {
            return NewItem();
        }

        public object GetObject(string name)
        {
            object value;
            return objects.TryGetValue(name, out value) ? value : null;
        }

        public void SetObject(string name, object value)
        {
            objects[name] = value;
        }

        public object GetService(string name)
        {
            object value;
            return services.TryGetValue(name, out value) ? value : null;
        }

        public void SetService(string name, object service)
        {
            services[name] = service;
        }

        /// <summary>
        /// A named item of the script ("_connection", "global", "out"...); "_input" is the input
        /// item. Null when no item has that name.
        /// </summary>
        public ScriptItem GetItem(string name)
        {
            ScriptItem item;
            if (string.Equals(name, "_input", StringComparison.OrdinalIgnoreCase))
            {
                return GetInputItem();
            }
            return items.TryGetValue(name, out item) ? item : null;
        }

        /// <summary>
        /// Names the item; a null item removes the name.
        /// </summary>
        public void SetItem(string name, ScriptItem item)
        {
            if (string.Equals(name, "_input", StringComparison.OrdinalIgnoreCase))
            {
                SetInputItem(item);
            }
            else if (item == null)
            {
                items.Remove(name);
            }
            else
            {
                items[name] = Adopt(item);
            }
        }

        /// <summary>
        /// A relative path resolved against BaseDirectory; rooted paths and URLs are returned as
        /// given.
        /// </summary>
        public string MapPath(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Contains("://") || Path.IsPathRooted(path))
            {
                return path;
            }
            return Path.Combine(BaseDirectory ?? Environment.CurrentDirectory, path);
        }

        /// <summary>
        /// Runs the operation with input as its input item; the rows it pushes go on to this
        /// context's sink.
        /// </summary>
        public void Call(object operation, ScriptItem input)
        {
            Call(operation, input, PushItem);
        }

        /// <summary>
        /// Runs the operation with input as its input item; each row it pushes is handed to rowSink.
        /// The operation may be given by the name a script uses ("odataadoListTables").
        /// </summary>
        public void Call(object operation, ScriptItem input, Action<ScriptItem> rowSink)
        {
            string operationName = operation as string;
            if (operationName != null)
            {
                operation = ResolveOperation(operationName);
                if (operation == null)
                {
                    throw new ScriptException(ScriptName, "Unknown operation: " + operationName + ".");
                }
            }
            ScriptContext child = NewContext();
            child.objects = objects;
            child.services = services;
            child.Operations = Operations;
            child.Method = Method;
            child.ScriptName = ScriptName;
            child.BaseDirectory = BaseDirectory;
            child.inputItem = child.Adopt(input ?? NewItem());
            child.sink = rowSink;
            child.Execute(operation);
        }

        /// <summary>
        /// Runs the operation and returns the rows it pushed.
        /// </summary>
        public ScriptItem[] Query(object operation, ScriptItem input)
        {
            List<ScriptItem> rows = new List<ScriptItem>();
            Call(operation, input, rows.Add);
            return rows.ToArray();
        }

        /// <summary>
        /// The operation registered under the name, or null. Parts whose operations are kept in
        /// their own table override this.
        /// </summary>
        public virtual object ResolveOperation(string name)
        {
            return Operations == null ? null : Operations.Resolve(name);
        }

        /// <summary>
        /// Runs one operation in this context. Parts override it for their own operation type and
        /// call the base for the others. A script (a part's ResolveOperation may give one for a
        /// name such as "GetColumns.rsb") runs with this context's input and sink.
        /// </summary>
        protected virtual void Execute(object operation)
        {
            ScriptDocument script = operation as ScriptDocument;
            if (script != null)
            {
                script.Run(this);
                return;
            }
            IScriptOperation scriptOperation = operation as IScriptOperation;
            if (scriptOperation != null)
            {
                scriptOperation.Execute(this);
                return;
            }
            throw new ScriptException(ScriptName, "The operation " + (operation == null ? "null" : operation.GetType().Name) + " cannot run in this context.");
        }

        /// <summary>
        /// The context an operation called from this one runs in: a new instance of this context's
        /// own type, which therefore needs a constructor without parameters.
        /// </summary>
        protected virtual ScriptContext NewContext()
        {
            return (ScriptContext)Activator.CreateInstance(GetType(), true);
        }

        /// <summary>
        /// Every item the runtime makes comes from here, so a part's contexts make the part's items.
        /// </summary>
        protected virtual ScriptItem NewItem()
        {
            return new ScriptItem();
        }

        /// <summary>
        /// An item handed in from outside, made into this context's item type where it is not.
        /// </summary>
        protected virtual ScriptItem Adopt(ScriptItem item)
        {
            return item;
        }

        internal ScriptItem CopyItem(ScriptItem item)
        {
            ScriptItem copy = NewItem();
            copy.CopyFrom(item);
            return copy;
        }
    }
}
