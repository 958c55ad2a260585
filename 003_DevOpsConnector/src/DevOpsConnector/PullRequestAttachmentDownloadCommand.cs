/*
 * Downloads a named pull request attachment through the shared download flow. The name is placed
 * in the URL after passing through StringUtil.QK, and it is also kept as FileName for the local
 * file.
 */
using System;

using EvdeFen;

using EvdeFen.Semantic.Options;

namespace DevOpsConnector {
	internal class PullRequestAttachmentDownloadCommand : FileDownloadCommand, IOperation {
		public String GetHint() {
			return "";
		}
		public override void Download(IRequestContext context) {
			Execute(context);
			var orgName = Settings.Dz("Organization");
			var projectId = context.DD("ProjectId");
			var repositoryId = context.DD("RepositoryId");
			var pullRequestId = context.DD("PullRequestId");
			var fileName = context.DD("FileName");
			string url;
			// The first branch builds the URL without a project segment and addresses the
			// repository at organization level, so the placeholders shift: {1} is the repository
			// there, not the project.
			if (StringUtil.QL(projectId)) {
				url = (StringUtil.QL(Settings.Dz("url")) ? "https://dev.azure.com" : Settings.Dz("url")) + "/{0}/_apis/git/repositories/{1}/pullRequests/{2}/attachments/{3}?api-version=" + GetApiVersion() + "-preview.1";
				this.Url2.Uj(StringUtil.GI(url, new[] { orgName, repositoryId, pullRequestId, StringUtil.QK(fileName) }));
			} else {
				url = (StringUtil.QL(Settings.Dz("url")) ? "https://dev.azure.com" : Settings.Dz("url")) + "/{0}/{1}/_apis/git/repositories/{2}/pullRequests/{3}/attachments/{4}?api-version=" + GetApiVersion() + "-preview.1";
				this.Url2.Uj(StringUtil.GI(url, new[] { orgName, projectId, repositoryId, pullRequestId, StringUtil.QK(fileName) }));
			}
			
			// Set after the URL so that the base download uses this name unless an attachment
			// content-disposition header replaces it.
			this.FileName = fileName;
			base.Download(context);
		}
	}
}
