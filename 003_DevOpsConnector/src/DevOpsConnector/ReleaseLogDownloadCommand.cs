/*
 * Downloads the logs of one release through the shared download flow. Unlike the other downloads,
 * its default host is vsrm.dev.azure.com, its API version takes a -preview.2 suffix, and neither
 * Accept nor FileName is set before the base Download runs.
 */
using System;

using EvdeFen;

using EvdeFen.Semantic.Options;

namespace DevOpsConnector {
	internal class ReleaseLogDownloadCommand : FileDownloadCommand, IOperation {

		public String GetHint() {
			return "";
		}
		public override void Download(IRequestContext context) {
			Execute(context);
			var orgName = Settings.Dz("Organization");
			var projectId = context.DD("ProjectId");
			var releaseId = context.DD("ReleaseId");
			var url = (StringUtil.QL(Settings.Dz("url")) ? "https://vsrm.dev.azure.com" : Settings.Dz("url")) + "/{0}/{1}/_apis/release/releases/{2}/logs?api-version=" + GetApiVersion() + "-preview.2";
			Url2.Uj(StringUtil.GI(url, new[] { orgName, projectId, releaseId }));
			base.Download(context);
		}
	}
}
