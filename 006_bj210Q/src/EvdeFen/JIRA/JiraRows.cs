using System;
using System.Collections.Generic;
using System.Linq;

namespace EvdeFen.JIRA {
    class JiraRows {
        private readonly List<JiraRow> _rows = new List<JiraRow>();

        internal void Add(JiraRow row) {
            _rows.Add(row);
        }

        public int Size() {
            return _rows.Count;
        }

        public JiraRow Get(int index) {
            return _rows[index];
        }

        public IEnumerator<JiraRow> Iterate() {
            return _rows.GetEnumerator();
        }
    }
}
