using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Marks the classes of this part that take this role; written from its implementers, which call nothing on it.</summary>
  internal interface gb {
  }
}
