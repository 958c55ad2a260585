using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Makes the handlers' errors: D formats the message with its arguments.</summary>
  internal static class HubSpotErrors {
    public static VC D(string code, string message, params object[] args){ return new VC(code, string.Format(message, args)); }
  }
}
