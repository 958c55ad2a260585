using System;
using System.Collections.Generic;
using System.Linq;

namespace EvdeFen.JIRA {
    /// <summary>
    /// The engine's settings list: name/value pairs compared without case. Set replaces the first
    /// pair of that name; AddWithoutName appends another pair even when the name is already there.
    /// </summary>
    class NameValueCollection {
        private readonly List<KeyValuePair<string, string>> _pairs = new List<KeyValuePair<string, string>>();

        public string Get(string name) {
            foreach (var pair in _pairs) {
                if (string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase)) {
                    return pair.Value;
                }
            }
            return null;
        }

        public void Set(string name, string value) {
            for (int i = 0; i < _pairs.Count; i++) {
                if (string.Equals(_pairs[i].Key, name, StringComparison.OrdinalIgnoreCase)) {
                    _pairs[i] = new KeyValuePair<string, string>(name, value);
                    return;
                }
            }
            _pairs.Add(new KeyValuePair<string, string>(name, value));
        }

        public void AddWithoutName(string name, string value) {
            _pairs.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>Every pair, in the order added.</summary>
        internal IEnumerable<KeyValuePair<string, string>> Pairs { get { return _pairs; } }

        /// <summary>Every value stored under the name, in the order added.</summary>
        public string[] GetValues(string name) {
            return _pairs.Where(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).ToArray();
        }
    }
}
