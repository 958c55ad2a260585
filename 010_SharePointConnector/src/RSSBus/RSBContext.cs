using EvdeFen.Script;

namespace RSSBus
{
    /// <summary>
    /// The part's script context on the shared runtime: its items are RSBItems and it runs the
    /// part's RSBOperations. A ScriptException of the runtime reaches the part as an RSBException.
    /// </summary>
    public class RSBContext : ScriptContext<RSBItem>
    {
        /// <summary>
        /// Runs the operation with item as its input; each item it pushes becomes this context's
        /// output item and goes to callback, so a callback that adds outputs and pushes the output
        /// item (B.PushItem()) passes the row on with them.
        /// </summary>
        public void Call(object operation, ScriptItem item, RSBCallback callback)
        {
            if (callback == null)
            {
                Call(operation, item);
                return;
            }
            Call(operation, item, r =>
            {
                RSBItem output = GetOutputItem();
                output.ClearAttrs(null);
                output.CopyFrom(r);
                callback.FireItem(output);
            });
        }

        /// <summary>
        /// As Call(operation, item, callback); the last argument is not used here.
        /// </summary>
        public void Call(object operation, ScriptItem item, RSBCallback callback, object state)
        {
            Call(operation, item, callback);
        }

        /// <summary>
        /// Runs the operation with item as its input and returns the items it pushes.
        /// </summary>
        public RSBItem[] GetFeed(object operation, ScriptItem item)
        {
            return GetFeed(operation, item, null);
        }

        public RSBItem[] GetFeed(object operation, ScriptItem item, object state)
        {
            return Query(operation, item);
        }

        /// <summary>
        /// Pushes a row holding the entry's title and its description.
        /// </summary>
        public void PushItem(string title, string description)
        {
            SetOutput("title", title);
            if (description != null)
            {
                SetOutput("description", description);
            }
            PushItem();
        }

        /// <summary>
        /// A registered operation, else a script named by its file name ("X.rsb", "X.rsd"): the
        /// connection's (its Location folder, then the part's built-in scripts), or the part's
        /// built-in one when no connection is set. Called with "@info" on the item, a script
        /// answers with its info block (the procedure-column paths of the GET operations).
        /// </summary>
        public override object ResolveOperation(string name)
        {
            object operation = base.ResolveOperation(name);
            if (operation == null && name != null
                && (name.EndsWith(".rsb", System.StringComparison.OrdinalIgnoreCase) || name.EndsWith(".rsd", System.StringComparison.OrdinalIgnoreCase)))
            {
                SharePointConnector.CoreConnection connection = GetObject("connection") as SharePointConnector.CoreConnection;
                string text = connection != null ? connection.FindScript(name) : SharePointConnector.ScriptRegistry.GetDefault().GetScript(name);
                if (text != null)
                {
                    operation = ScriptDocument.Parse(name, text);
                }
            }
            return operation;
        }

        protected override void Execute(object operation)
        {
            RSBOperation op = operation as RSBOperation;
            if (op == null)
            {
                base.Execute(operation);
                return;
            }
            try
            {
                op.Exec(this);
            }
            catch (ScriptException ex)
            {
                throw new RSBException(ex);
            }
        }
        public void SetOutput(string arg0, string arg1, int arg2)
        {
            throw new System.NotImplementedException("RSBContext.SetOutput");
        }
        public void SetOutput(string arg0, bool arg1)
        {
            throw new System.NotImplementedException("RSBContext.SetOutput");
        }
    }
}
