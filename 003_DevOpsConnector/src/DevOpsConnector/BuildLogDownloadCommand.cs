/*
 * Downloads one build log as a zip file. Download first calls Execute so Settings is ready, then
 * builds the logs URL from the organization, project, build and log ids, sets Accept, and hands
 * off to the shared base download.
 */
using System;

using EvdeFen;
using EvdeFen.Semantic.Options;

namespace DevOpsConnector {
	internal class BuildLogDownloadCommand : FileDownloadCommand, IOperation {

		public String GetHint() {
			return "";
		}
		public override void Download(IRequestContext context) {
			Execute(context);
			var orgName = Settings.Dz("Organization");
			var projectId = context.DD("ProjectId");
			var buildId = context.DD("BuildId");
			var logId = context.DD("LogId");
			// The configured url replaces the public dev.azure.com host unless it fails the
			// StringUtil.QL check.
			var url = (StringUtil.QL(Settings.Dz("url")) ? "https://dev.azure.com" : Settings.Dz("url")) + "/{0}/{1}/_apis/build/builds/{2}/logs/{3}?api-version=" + GetApiVersion();
			this.Url2.Uj(StringUtil.GI(url, new[] { orgName, projectId, buildId, logId}));
			this.Accept = "application/zip";
			base.Download(context);
		}
	}
}
