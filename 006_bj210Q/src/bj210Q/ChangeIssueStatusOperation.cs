/*
 * Moves one issue through a workflow transition. It posts a body holding the TransitionId setting,
 * typed as a number, to issue/{issue}/transitions, and uses IssueId when that is set and IssueKey
 * otherwise. When neither setting is present it throws before any request is made. Once the
 * request step returns, it emits one row with Success set to true.
 */
using System.Data.Common;
using System.Data.SqlTypes;

namespace bj210Q
{
	class ChangeIssueStatusOperation : IOperationStep
	{
		public string GetResultName ()
		{
			string result = null;
			return result;
		}
		public void RunStep (OperationContext op)
		{
			string transitionId=op.GetSetting ("TransitionId");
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
			kL body=new kL ();
			body.d ("/json/transition/id", transitionId, JsonTypeCodes<kW>.Number);
			string url=Vo.Format(op.GetSetting ("BaseApiUrl")+"issue/{0}/transitions", new string[1]{issue});
			JiraRequestStep request=new JiraRequestStep (op);
			request.l (body.ToString (), url);
			request.n ("post");
			op.GetOutput ().Cp ("*");
			op.SetOutputValue ("Success", "true");
			op.PushRow ();
		}
	}
}
