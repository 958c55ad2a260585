using System;

namespace dho210N {
  /// <summary>
  /// Request helpers of the two-phase reader (HubSpotTwoPhaseReader). SetFormSubmissionMode is the form-submission mode that
  /// HubSpotSelect.SetFormSubmissionMode gives its requests, for the handlers' settings item and
  /// data connection; MapHistoryPropertyName maps the history rows. w (the query evaluator's checks, HubSpotPushdownEvaluator) is compile-only
  /// (plain, no behaviour yet).
  /// </summary>
  internal class HubSpotReadHelpers {
    /// <summary>
    /// The formSubmissionMode parameter of a record read: for contacts "none" unless the query
    /// needs the whole records (a wildcard, FormSubmissionsAggregate), else the connection's
    /// FormSubmissionMode ("newest" when unset); for ContactFormSubmissions the connection's
    /// mode ("all" when unset).
    /// </summary>
    public static void SetFormSubmissionMode(string table, CC connection, HubSpotScriptItem request, bool includeFormSubmissions) {
      string mode;
      if (ax.fc(table, "Contacts") || ax.fc(table, "ContactsInList")) {
        mode = includeFormSubmissions ? ax.fJ(connection.GetConnectionProperty("FormSubmissionMode"), "newest") : "none";
      } else if (ax.fc(table, "ContactFormSubmissions")) {
        mode = ax.fJ(connection.GetConnectionProperty("FormSubmissionMode"), "all");
      } else {
        return;
      }
      request.SetValue("paramnames#", "formSubmissionMode");
      request.SetValue("paramvalues#", mode);
    }

    public static dynamic w(params object[] a) { return null; }

    /// <summary>
    /// A history row names its property as the reply does ("firstname"); the table's column of that property
    /// ("First Name", by its select name) takes its place (HubSpotSelect.SetColumnData).
    /// </summary>
    public static void MapHistoryPropertyName(HubSpotScriptItem row, wQJ<string, string> columns) {
      string property = row.GetValue("propertyname");
      if (!ax.LZ(property) && columns.ContainsKey(property))
        row.SetValue("propertyname", columns.V(property));
    }
  }
}
