using System.IO;
using RSSBus;

namespace SharePointConnector
{
    /// <summary>
    /// Deletes a file for a custom script's fileDelete call.
    /// </summary>
    internal class FileDeleteOp : RSBOperation
    {
        public string Info() { return ""; }

        public void Exec(RSBContext context)
        {
            // The mapped path is the one that is checked, deleted and returned.
            string file = context.MapPath(context.GetInput("file"));
            // File.Delete ignores a missing file, so the check makes a missing file an error.
            if (!File.Exists(file))
            {
                throw new RSBException("404", "The file " + file + " does not exist.");
            }
            File.Delete(file);
            context.SetOutput("file", file);
            context.PushItem();
        }
    }
}
