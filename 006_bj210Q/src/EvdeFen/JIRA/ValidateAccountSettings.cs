/*
 * Tests the account by issuing a GET to the time-tracking options path. The response is not used,
 * so success only means that the request did not throw.
 */
using EvdeFen.Sql;

namespace EvdeFen.JIRA {
  class ValidateAccountSettings : JIRAAction {
    public void Execute(ActionProperties props) {
      string url = props.Get("BaseApiUrl") + "configuration/timetracking/options";

      JiraClient client = new JiraClient(props);
      client.PrepareRequest(null, url);
      client.ExecuteQuery("get");
    }

    public string GetDescription() {
      string sDescription = "";
      return (sDescription);
    }
  }
}
