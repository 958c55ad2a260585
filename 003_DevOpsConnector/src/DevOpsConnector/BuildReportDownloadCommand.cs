/*
 * Fetches a build's HTML report through the shared download flow. The report endpoint takes a
 * -preview.2 suffix on the API version, and FileName is preset to BuildReport.html, which an
 * attachment content-disposition header in the response can still replace.
 */
using System;

using EvdeFen;

using EvdeFen.Semantic.Options;

namespace DevOpsConnector {
	internal class BuildReportDownloadCommand : FileDownloadCommand, IOperation {

		public String GetHint() {
			return "";
		}
		public override void Download(IRequestContext context) {
			Execute(context);
			var orgName = Settings.Dz("Organization");
			var projectId = context.DD("ProjectId");
			var buildId = context.DD("BuildId");
			var url = (StringUtil.QL(Settings.Dz("url")) ? "https://dev.azure.com" : Settings.Dz("url")) + "/{0}/{1}/_apis/build/builds/{2}/report?api-version=" + GetApiVersion() + "-preview.2";
			this.Url2.Uj(StringUtil.GI(url, new[] { orgName, projectId, buildId }));
			this.Accept = "text/html";
			this.FileName = "BuildReport.html";
			base.Download(context);
		}
	}
}
