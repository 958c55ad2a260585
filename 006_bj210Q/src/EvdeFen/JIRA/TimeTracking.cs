/*
 * Two Jira actions that each PUT a JSON body built from the action properties to a time-tracking
 * configuration path under BaseApiUrl. Each then reports Success=true with all output columns. The
 * path is appended without a separator, so BaseApiUrl has to end with a slash.
 */
using System;
using EvdeFen.Sql;

namespace EvdeFen.JIRA {
  class SelectTimeTrackingProvider : JIRAAction {
    public void Execute(ActionProperties props) {
      string key = props.Get("Key");
      JsonBuilder json = new JsonBuilder();
      // The body is {"key": value}, naming the provider to select.
      json.Put("/json/key", key, JsonTypes<JsonValue>.String);
      string url = props.Get("BaseApiUrl") + "configuration/timetracking";

      JiraClient client = new JiraClient(props, null);
      client.PrepareRequest(json.ToString(), url);
      client.ExecuteUpdate("put");
      props.GetOutputColumns().Add("*");
      props.Set("Success", "true");
      props.Commit();
    }

    public string GetDescription() {
      string sDescription = "";
      return (sDescription);
    }
  }

  class SetTimeTrackingSettings : JIRAAction {
    public void Execute(ActionProperties props) {
      JsonBuilder json = new JsonBuilder();
      // workingHoursPerDay and workingDaysPerWeek are written as JSON numbers, and timeFormat and
      // defaultUnit as strings.
      json.Put("/json/workingHoursPerDay", props.Get("workingHoursPerDay"), JsonTypes<JsonValue>.Number);
      json.Put("/json/workingDaysPerWeek", props.Get("workingDaysPerWeek"), JsonTypes<JsonValue>.Number);
      json.Put("/json/timeFormat", props.Get("timeFormat"), JsonTypes<JsonValue>.String);
      json.Put("/json/defaultUnit", props.Get("defaultUnit"), JsonTypes<JsonValue>.String);
      string url = props.Get("BaseApiUrl") + "configuration/timetracking/options";

      JiraClient client = new JiraClient(props, null);
      client.PrepareRequest(json.ToString(), url);
      client.ExecuteUpdate("put");
      props.GetOutputColumns().Add("*");
      props.Set("Success", "true");
      props.Commit();
    }

    public string GetDescription() {
      string sDescription = "";
      return (sDescription);
    }
  }
}
