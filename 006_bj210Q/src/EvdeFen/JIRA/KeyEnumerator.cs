using System;

namespace EvdeFen.JIRA {
    class KeyEnumerator {
        private readonly string[] _keys;
        private int _index;

        public KeyEnumerator(string[] keys) {
            _keys = keys;
        }

        public bool HasMoreElements() {
            return _index < _keys.Length;
        }

        public object NextElement() {
            return _keys[_index++];
        }
    }
}
