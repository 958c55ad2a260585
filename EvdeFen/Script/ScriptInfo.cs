using System.Collections.Generic;

namespace EvdeFen.Script
{
    /// <summary>
    /// The info block of a script: its title and description, the columns a table script declares
    /// (attr), and the inputs and outputs of a procedure script.
    /// </summary>
    public class ScriptInfo
    {
        internal ScriptInfo(ScriptNode node)
        {
            Attrs = new List<ScriptInfoField>();
            Inputs = new List<ScriptInfoField>();
            Outputs = new List<ScriptInfoField>();
            if (node == null)
            {
                return;
            }
            Settings = new ScriptInfoField(node);
            Title = node.Attr("title");
            Description = node.Attr("desc", "description");
            foreach (ScriptNode child in node.Children)
            {
                switch (child.LocalName.ToLowerInvariant())
                {
                    case "attr":
                        Attrs.Add(new ScriptInfoField(child));
                        break;
                    case "input":
                        Inputs.Add(new ScriptInfoField(child));
                        break;
                    case "output":
                        Outputs.Add(new ScriptInfoField(child));
                        break;
                }
            }
        }

        public string Title { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// Every setting of the info element itself, for example Get("other:isinternal").
        /// </summary>
        public ScriptInfoField Settings { get; private set; }

        public List<ScriptInfoField> Attrs { get; private set; }

        public List<ScriptInfoField> Inputs { get; private set; }

        public List<ScriptInfoField> Outputs { get; private set; }
    }
}
