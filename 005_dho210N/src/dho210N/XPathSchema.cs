using System;
using System.Collections.Generic;

namespace dho210N {
  /// <summary>The paths of a reply ("/json/a/b") and the names their values are read under, in the order added.</summary>
  internal class XPathSchema {
    internal readonly List<KeyValuePair<string, string>> Entries = new List<KeyValuePair<string, string>>();

    public void Add(string path, string name) {
      Entries.Add(new KeyValuePair<string, string>(path, name));
    }
  }
}
