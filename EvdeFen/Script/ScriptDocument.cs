using System;

namespace EvdeFen.Script
{
    /// <summary>
    /// A parsed script (a table script NAME.RSD or a procedure script NAME.RSB).
    /// </summary>
    public class ScriptDocument
    {
        private ScriptDocument(string name, ScriptNode root)
        {
            Name = name;
            Root = root;
            ScriptNode infoNode = null;
            foreach (ScriptNode child in root.Children)
            {
                if (string.Equals(child.LocalName, "info", StringComparison.OrdinalIgnoreCase))
                {
                    infoNode = child;
                    break;
                }
            }
            Info = new ScriptInfo(infoNode);
        }

        public string Name { get; private set; }

        public ScriptInfo Info { get; private set; }

        internal ScriptNode Root { get; private set; }

        /// <summary>
        /// Throws ScriptException, with the name, when the text cannot be read as a script.
        /// </summary>
        public static ScriptDocument Parse(string name, string text)
        {
            ScriptNode root = ScriptParser.Parse(name, text);
            if (!string.Equals(root.LocalName, "script", StringComparison.OrdinalIgnoreCase))
            {
                throw new ScriptException(name, "The root element is <" + root.Name + ">, not a script.");
            }
            return new ScriptDocument(name, root);
        }

        /// <summary>
        /// Runs the script in the context: _input is the context's input item, method blocks follow
        /// context.Method, and every pushed row goes to the context's sink.
        /// </summary>
        public void Run(ScriptContext context)
        {
            string previous = context.ScriptName;
            context.ScriptName = Name;
            try
            {
                new ScriptRunner(this, context).Run();
            }
            finally
            {
                context.ScriptName = previous;
            }
        }
    }
}
