using System.Collections.Generic;

namespace rds210v {
  /// <summary>
  /// Plain list, as the schema-definition adapter hands out schema names.
  /// </summary>
  internal class NameList<T> : List<T> {
  }
}
