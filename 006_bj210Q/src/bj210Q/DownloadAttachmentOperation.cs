/*
 * Saves one attachment to disk using two requests. The first fetches the attachment's metadata
 * from attachment/{AttachmentId}, which supplies the Content URL and the stored filename. The
 * second downloads that URL through a FileReplyReader that writes to the chosen path. One row with
 * Success set to True is emitted at the end.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace bj210Q
{
	class DownloadAttachmentOperation : IOperationStep
	{
		public string GetResultName ()
		{
			string result=null;
			return result;
		}
		public void RunStep (OperationContext op)
		{
			JiraRequestStep request=new JiraRequestStep ();
			ValueRow input=op.GetSettings ();
			Vo.CopyValues (op.GetInput (), input,false);
			// AttachmentId and FileLocation are both required, and missing either one throws
			// before any request is made.
			bool check=!Vo.IsNullOrEmpty(op.GetSetting ("AttachmentId")) && !Vo.IsNullOrEmpty(op.GetSetting ("FileLocation"));
			if (!check) {
				string code = "500";
				string message = "'{0}' and '{1}' are required for this operation.";
				object[] args = new object[2];
				args [0] = "AttachmentId";
				args [1] = "FileLocation";
				throw ErrorFactory.Create (code, message, args);
			}
			string url=op.GetSetting ("BaseApiUrl")+"attachment/"+op.GetSetting("AttachmentId");
			input.SetValue ("url", url);
			input.SetValue ("requesttype", "get");
			input.SetValue ("repeatelementxpath", "/json");
			ValueRow[] results=op.RunAndCollect ((IOperationStep)(object)request, input);
			ValueRow attachment=results [0];
			string content=attachment.GetValue ("Content");
			string path=op.GetSetting ("FileLocation");
			// A FileLocation containing a dot is used as the full file path. Otherwise it is
			// treated as a folder: a trailing backslash is added if the path contains one, or else
			// a trailing slash if it contains one, and then the file name is appended. For
			// example, C:\docs becomes C:\docs\ followed by the name.
			bool isFile=false;
			check = !path.Contains (".");
			if (!check) {
				isFile = true;
			} else {
				check = !path.Contains ("\\");
				if (!check) {
					path += (path.EndsWith ("\\") ? "" : "\\");
				} else {
					check = !path.Contains ("/");
					if (!check) {
						path += (path.EndsWith ("/") ? "" : "/");
					}
				}
			}
			check = isFile;
			if (!check) {
				// An explicit FileName setting takes precedence over the attachment's stored
				// filename.
				check = !Vo.IsNullOrEmpty(op.GetSetting ("FileName"));
				if (!check) {
					path += LeafName (attachment.GetValue ("filename"));
				} else {
					path += op.GetSetting ("FileName");
				}
			}
			request=new JiraRequestStep (op, (ReplyReader)new FileReplyReader (op, path));
			request.l (null, content);
			request.n ("get");
			op.GetOutput ().Cp ("*");
			op.SetOutputValue ("Success", "True");
			op.PushRow ();
		}

		/// <summary>
		/// Keeps only the text after the last '/', '\' or ':' and turns '.' or '..' into an empty
		/// string, so the stored name adds at most one path segment. For example, a/b\c.txt gives
		/// c.txt, and null stays null.
		/// </summary>
		private static string LeafName (string name)
		{
			if (name == null) {
				return null;
			}
			int index = name.LastIndexOfAny (new char[] { '/', '\\', ':' });
			string leaf = index >= 0 ? name.Substring (index + 1) : name;
			if (leaf == "." || leaf == "..") {
				leaf = "";
			}
			return leaf;
		}
	}
}
