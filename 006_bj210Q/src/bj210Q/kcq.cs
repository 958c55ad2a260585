using System;
using System.Text;

namespace bj210Q {
    /// <summary>A string builder: BT appends, v is the length, f sets it, wx inserts.</summary>
    class kcq {
        private readonly StringBuilder sb;
        public kcq() { sb = new StringBuilder(); }
        public kcq(string text) { sb = new StringBuilder(text); }
        public kcq BT(string text) { sb.Append(text); return this; }
        public kcq BT(char c) { sb.Append(c); return this; }
        public int v() { return sb.Length; }
        public void f(int length) { sb.Length = length; }
        public kcq wx(int index, string text) { sb.Insert(index, text); return this; }
        public override string ToString() { return sb.ToString(); }
    }
}
