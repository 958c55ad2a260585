/*
 * Dispatches the procedure call by operationName. Route calls Execute so Settings is ready, then
 * hands the context and Settings to a new instance of the matching operation: the OAuth token
 * handlers, the project property writer, a file download command, or the test case delete. An
 * operationName that matches none of the listed names returns without doing anything and without
 * error.
 */
using EvdeFen;

using EvdeFen.Semantic.Options;

namespace DevOpsConnector {
	// Custom class to call FUNCTION based on the values provided to procedure
	internal class OperationRouter : AzureDevOpsCommand, IOperation {
		
		public void Route(IRequestContext context) {
			Execute(context);
			var operation = context.DD("operationName");
			if (StringUtil.yr(operation, "GetOAuthAccessToken")) {
				// GetOAuthAccessToken goes to ResourceParameterHandler rather than a plain token
				// operation, so a resource value given in the context is added to the token
				// request body.
				context.gi(new ResourceParameterHandler(), Settings);

			} else if (StringUtil.yr(operation, "GetOAuthAuthorizationURL")) {
				context.gi(new GetOAuthAuthorizationUrlOperation(), Settings);

			} else if (StringUtil.yr(operation, "RefreshOAuthAccessToken")) {
				context.gi(new RefreshOAuthAccessTokenOperation(), Settings);
			} else if (StringUtil.yr(operation, "SetProjectProperties")) {
				context.gi(new ProjectPropertyWriter(), Settings);
			} else if (StringUtil.yr(operation, "DownloadReleaseLogs")) {
				context.gi(new ReleaseLogDownloadCommand(), Settings);

			} else if (StringUtil.yr(operation, "DownloadBuildLogs")) {
				context.gi(new BuildLogDownloadCommand(), Settings);

			} else if (StringUtil.yr(operation, "DeleteTestCase")) {
				context.gi(new TestCaseDeleteCommand(), Settings);

			} else if (StringUtil.yr(operation, "DownloadBuildReport")) {
				context.gi(new BuildReportDownloadCommand(), Settings);

			} else if (StringUtil.yr(operation, "DownloadTestAttachment")) {
				context.gi(new TestAttachmentDownloadCommand(), Settings);

			} else if (StringUtil.yr(operation, "DownloadPullRequestAttachment")) {
				context.gi(new PullRequestAttachmentDownloadCommand(), Settings);
			}
		}

		public string GetHint() {
			return "";
		}
	}
}
