using System.IO;
using RSSBus;

namespace SharePointConnector
{
    /// <summary>
    /// Reads a file for a custom script's fileRead call: pushes file:data.
    /// </summary>
    internal class FileReadOp : RSBOperation
    {
        public string Info() { return ""; }

        public void Exec(RSBContext context)
        {
            string file = context.MapPath(context.GetInput("file"));
            context.SetOutput("file:data", File.ReadAllText(file));
            context.PushItem();
        }
    }
}
