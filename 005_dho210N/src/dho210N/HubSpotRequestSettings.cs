using System;

namespace dho210N {
  /// <summary>The connection settings a request handler reads from its call's settings.</summary>
  internal class HubSpotRequestSettings {
    /// <summary>Puts the connection's UseDropdownLabels (when set) into the call's settings, where HubSpotRequestHandler.F reads it.</summary>
    public static void u(CC connection, HubSpotScriptItem settings) {
      string useLabels = connection.GetConnectionProperty("UseDropdownLabels");
      if (useLabels != null && settings.GetValueCount("UseDropdownLabels") == 0)
        settings.SetValue("UseDropdownLabels", useLabels);
    }
  }
}
