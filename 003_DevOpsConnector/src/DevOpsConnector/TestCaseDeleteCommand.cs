/*
 * Deletes one test case by sending a delete request to the testplan endpoint built from the
 * organization, the project and TestCaseId, then reports Success on the context. Unlike the
 * download commands it calls HttpExecutor directly and keeps nothing from the call.
 */
using System;

using EvdeFen;
using EvdeFen.Semantic.Options;

namespace DevOpsConnector {
	internal class TestCaseDeleteCommand : AzureDevOpsCommand, IOperation {

		public String GetHint() {
			return "";
		}

		/*|*|
		custom method to delete the Test Cases added
		*/
		public void Delete(IRequestContext context) {
			Execute(context);
			var orgName = Settings.Dz("Organization");
			var projectId = context.DD("ProjectId");
			var deleteId = context.DD("TestCaseId");
			var url = (StringUtil.QL(Settings.Dz("url")) ? "https://dev.azure.com" : Settings.Dz("url")) + "/{0}/{1}/_apis/testplan/testcases/{2}?api-version=" + GetApiVersion() + "-preview.1";
			url = StringUtil.GI(url, new[] { orgName, projectId , deleteId });
			var connection = new HttpRequest(this.Settings);
			connection.Gh(url);
			var request = new HttpBody(connection);
			new HttpExecutor().d(request, "delete");
			context.gl("Status", "Success");
			context.Dj();
		}
	}
}
