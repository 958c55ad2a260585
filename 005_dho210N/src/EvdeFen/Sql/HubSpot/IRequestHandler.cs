using System.Collections.Generic;
using System;

namespace EvdeFen.Sql.HubSpot {
  /// <summary>Marks the classes of this part that take this role; written from its implementers, which call nothing on it.</summary>
  internal interface IRequestHandler {
  }
}
