using System;
using System.Collections.Generic;
using System.Linq;

namespace EvdeFen.JIRA {
    /// <summary>An ordered map whose keys are walked with a KeyEnumerator.</summary>
    class CollectionHelper {
        private readonly List<string> _keys = new List<string>();
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object Get(string key) {
            object value;
            return key != null && _values.TryGetValue(key, out value) ? value : null;
        }

        public void Set(string key, object value) {
            if (!_values.ContainsKey(key)) {
                _keys.Add(key);
            }
            _values[key] = value;
        }

        public int Count() {
            return _keys.Count;
        }

        public KeyEnumerator ForwardKeys() {
            return new KeyEnumerator(_keys.ToArray());
        }
    }
}
