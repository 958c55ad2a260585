using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>An error with a code and message, thrown by the handlers.</summary>
  internal class VC : Exception {
    public string Code;
    public VC(string code, string message) : base(message) { Code = code; }
    public VC(string code, string message, Exception inner) : base(message, inner) { Code = code; }
    /// <summary>The message.</summary>
    public string O(){ return Message; }
  }
}
