using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Makes the handlers' errors (Y formats the message, jn takes it as is); base of the handlers that build errors.</summary>
  internal class ErrorFactory {
    public static VC Y(string code, string message, params object[] args){ return new VC(code, string.Format(message, args)); }
    public static VC jn(string code, string message){ return new VC(code, message); }
  }
}
