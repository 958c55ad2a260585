/*
 * Aims the connection test at the myself endpoint and sets IsTestConnection, which
 * JiraRequestStep.Sk consults when handling errors.
 */
using System.Data.Common;
using System.Data.SqlTypes;

namespace bj210Q
{
	class TestConnectionOperation : TestConnectionOperationBase
	{
		public override void BF ()
		{
			this.Url = this.BaseUrl + "myself";
			this.Settings.SetValue ("IsTestConnection", "true");
		}
	}
}
