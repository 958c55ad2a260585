using System.IO;
using RSSBus;

namespace SharePointConnector
{
    /// <summary>
    /// Writes (or with append=true, appends) data to a file for a custom script's fileWrite call.
    /// </summary>
    internal class FileWriteOp : RSBOperation
    {
        public string Info() { return ""; }

        public void Exec(RSBContext context)
        {
            string file = context.MapPath(context.GetInput("file"));
            if (StringUtil.ToBool(context.GetInput("append"), false))
            {
                File.AppendAllText(file, context.GetInput("data") ?? "");
            }
            else
            {
                File.WriteAllText(file, context.GetInput("data") ?? "");
            }
            context.SetOutput("file", file);
            context.PushItem();
        }
    }
}
