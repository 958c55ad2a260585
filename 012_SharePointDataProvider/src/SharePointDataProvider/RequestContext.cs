using EvdeFen.Script;

namespace SharePointDataProvider
{
    /// <summary>
    /// The part's context on the shared script runtime: its items are ConnectionParameters and it
    /// runs the part's IOperations. DefinitionRegistrar is the same class under another name
    /// (Usings.cs).
    /// </summary>
    internal class RequestContext : ScriptContext<ConnectionParameters>
    {
        /// <summary>The input's value, or null.</summary>
        public string GetInputValue(string name)
        {
            return GetInput(name);
        }

        /// <summary>Pushes the output item.</summary>
        public void PushOutput()
        {
            PushItem();
        }

        /// <summary>The input's value at index (from 0).</summary>
        public string aJ(string name, int index)
        {
            return GetInput(name, index);
        }

        public int mH(string name)
        {
            return GetInputCount(name);
        }

        public void SetOutputValue(string name, string value)
        {
            SetOutput(name, value);
        }

        public object GetNamedObject(string name)
        {
            return GetObject(name);
        }

        public void ac(string name, object value)
        {
            SetObject(name, value);
        }

        public ConnectionParameters mx()
        {
            return GetInputItem();
        }

        public ConnectionParameters mr()
        {
            return GetOutputItem();
        }

        /// <summary>Runs the operation; the rows it pushes go on to this context's sink.</summary>
        public void aT(object operation, ConnectionParameters input)
        {
            Call(operation, input);
        }

        /// <summary>Runs the operation; each row it pushes is handed to sink.</summary>
        public void Go(object operation, ConnectionParameters input, IResultSink sink)
        {
            if (sink == null)
            {
                Call(operation, input);
                return;
            }
            Call(operation, input, r => sink.OnResultReceived((ConnectionParameters)r));
        }

        /// <summary>Runs the operation in this context.</summary>
        public void mU(object operation)
        {
            Execute(operation);
        }

        /// <summary>
        /// Pushes the output item as an entry with a title and a text (as RSBContext.PushItem of
        /// 010): the title and text name the entry; the row is the output item's attributes.
        /// </summary>
        public void aP(string title, string message)
        {
            PushItem();
        }

        /// <summary>A new item for the input of a call.</summary>
        public ConnectionParameters mH()
        {
            return CreateItem();
        }

        /// <summary>
        /// The operation a script names: "sharepointado&lt;Name&gt;" is the SOAP schema's
        /// MELMETRO.SHAREPOINTADOOPS.&lt;NAME&gt;, "sharepointrestado&lt;Name&gt;" the REST schema's
        /// MELMETRO.SHAREPOINTRESTADOOPS.&lt;NAME&gt; (SharePointProviderRegistry.OperationTypes).
        /// </summary>
        public override object ResolveOperation(string name)
        {
            string key = null;
            if (name.StartsWith("sharepointrestado", System.StringComparison.OrdinalIgnoreCase))
            {
                key = "MELMETRO.SHAREPOINTRESTADOOPS." + name.Substring("sharepointrestado".Length).ToUpperInvariant();
            }
            else if (name.StartsWith("sharepointado", System.StringComparison.OrdinalIgnoreCase))
            {
                key = "MELMETRO.SHAREPOINTADOOPS." + name.Substring("sharepointado".Length).ToUpperInvariant();
            }
            System.Type type = key == null ? null : SharePointProviderRegistry.OperationTypes.l(key);
            return type != null ? System.Activator.CreateInstance(type, true) : base.ResolveOperation(name);
        }

        protected override void Execute(object operation)
        {
            IOperation op = operation as IOperation;
            if (op != null)
            {
                op.Execute(this);
                return;
            }
            RSSBus.RSBOperation rsb = operation as RSSBus.RSBOperation;
            if (rsb != null)
            {
                RunRsb(rsb);
                return;
            }
            base.Execute(operation);
        }

        /// <summary>
        /// Runs one of 010's operations (an RSBOperation) with this context's input, objects
        /// (connection, query, parameters, statestore) and sink: each row it pushes is pushed here.
        /// </summary>
        internal void RunRsb(RSSBus.RSBOperation operation)
        {
            RSSBus.RSBContext rsb = new RSSBus.RSBContext();
            foreach (string name in new[] { "connection", "query", "parameters", "statestore", "FileUploadStream", "FileDownloadStream" })
            {
                rsb.SetObject(name, GetObject(name));
            }
            RSSBus.RSBItem input = new RSSBus.RSBItem();
            input.CopyFrom(GetInputItem());
            rsb.Call(operation, input, (System.Action<ScriptItem>)(row => PushItem(row)));
        }
    }
}
