/*
 * Attaches a local file to an issue. It runs a JiraRequestStep with request type upload against
 * issue/{IssueId or IssueKey}/attachments, using IssueId first. It then emits one row with Success
 * and, when there is a reply, the new AttachmentId. Missing both IssueId and IssueKey, or missing
 * FileLocation, throws before any request is made.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace bj210Q
{
	class UploadAttachmentOperation : IOperationStep
	{
		public string GetResultName ()
		{
			string result = null;
			return result;
		}

		public void RunStep (OperationContext op)
		{
			string issue;
			bool check=Vo.IsNullOrEmpty(op.GetSetting("IssueId"));
			if (!check) {
				issue = op.GetSetting ("IssueId");
			} else {
				check = Vo.IsNullOrEmpty (op.GetSetting ("IssueKey"));
				if (!check) {
					issue = op.GetSetting ("IssueKey");
				} else {
					throw new Eq ("500", "IssueId/IssueKey is required in order to perform this operation.");
				}
			}
			string fileLocation=op.GetSetting ("FileLocation");
			string fileName;
			check=!Vo.IsNullOrEmpty(fileLocation);
			if (!check) {
				throw new Eq ("500", "You must provide a value for the FilePath property.");
			}
			fileName=op.GetSetting("FileName");
			check=!Vo.IsNullOrEmpty(fileName);
			// When FileName is not set, the name is taken from FileLocation. If that fails, the
			// error is ignored and the unset FileName is sent as is.
			if (!check) {
				try {
					fileName = Vo.FileName (fileLocation);
				} catch (System.Exception) {
				}
			}
			string url=Vo.Format(op.GetSetting ("BaseApiUrl")+"issue/{0}/attachments", new string[1]{issue});
			JiraRequestStep request=new JiraRequestStep (op);
			ValueRow input=op.GetSettings ();
			Vo.CopyValues (op.GetInput (), input, false);
			input.SetValue ("url", url);
			input.SetValue ("requesttype", "upload");
			input.SetValue ("repeatelementxpath", "/json");
			// The upload request type also makes JiraRequestStep.Sw add the same X-Atlassian-Token
			// header and read the file content for the file part.
			input.SetValue ("header:name", "X-Atlassian-Token");
			input.SetValue ("header:value", "nocheck");
			input.SetValue ("filename", fileName);
			input.SetValue ("filepath", fileLocation);
			ValueRow[] results= op.RunAndCollect ((IOperationStep)(object)request, input);
			op.GetOutput ().Cp ("*");
			// An empty reply yields Success false instead of an error; otherwise AttachmentId is
			// the id of the first reply row.
			check=(results.Length <= 0);
			if (!check) {
				op.SetOutputValue ("Success", "true");
				op.SetOutputValue ("AttachmentId", results [0].GetValue ("id"));
			} else {
				op.SetOutputValue ("Success", "false");
			}
			op.PushRow ();
		}
	}
}
