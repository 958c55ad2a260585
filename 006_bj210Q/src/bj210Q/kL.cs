using System;

namespace bj210Q {
    class kL {
        private readonly JsonPathDocument json = new JsonPathDocument();
        public void d(string path, string value, int type) { json.v(path, value, type); }
        public override string ToString() { return json.ToString(); }
    }
}
