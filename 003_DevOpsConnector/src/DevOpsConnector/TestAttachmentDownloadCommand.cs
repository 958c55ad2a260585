/*
 * Downloads a test attachment through the shared download flow, taking it either from a test run
 * or from a single result of that run.
 */
using System;

using EvdeFen;

using EvdeFen.Semantic.Options;

namespace DevOpsConnector {
	internal class TestAttachmentDownloadCommand : FileDownloadCommand, IOperation {
		public String GetHint() {
			return "";
		}
		public override void Download(IRequestContext context) {
			Execute(context);
			var orgName = Settings.Dz("Organization");
			var projectId = context.DD("ProjectId");
			var resultId = context.DD("ResultId");
			var testRunId = context.DD("RunId");
			var attachmentId = context.DD("AttachmentId");
			string url;
			// The first branch builds the run-level URL with a -preview.1 API version. The second
			// adds the Results segment for the result id and fixes api-version at 6.0 instead of
			// calling GetApiVersion.
			if (StringUtil.QL(resultId)) {
				url = (StringUtil.QL(Settings.Dz("url")) ? "https://dev.azure.com" : Settings.Dz("url")) + "/{0}/{1}/_apis/test/Runs/{2}/attachments/{3}?api-version=" + GetApiVersion() + "-preview.1";
				this.Url2.Uj(StringUtil.GI(url, new[] { orgName, projectId, testRunId, attachmentId }));
			} else {
				url = (StringUtil.QL(Settings.Dz("url")) ? "https://dev.azure.com" : Settings.Dz("url")) + "/{0}/{1}/_apis/test/Runs/{2}/Results/{3}/attachments/{4}?api-version=6.0";
				this.Url2.Uj(StringUtil.GI(url, new[] { orgName, projectId, testRunId, resultId, attachmentId }));
			}
			base.Download(context);
		}
	}
}
