using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>
  /// Listens to the elements of a JSON reply as the writer reads them in order (sink mode): EndElement at the end of
  /// each value, with the writer's current path and text (PropertyJsonWriter).
  /// </summary>
  internal interface IJsonListener {
    void EndElement(string name);
  }
}
