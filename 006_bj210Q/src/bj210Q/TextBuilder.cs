using System;
using System.Text;

namespace bj210Q {
    /// <summary>A string builder: BT appends, v is the length, f sets it, wx inserts.</summary>
    class TextBuilder {
        private readonly StringBuilder sb;
        public TextBuilder() { sb = new StringBuilder(); }
        public TextBuilder(string text) { sb = new StringBuilder(text); }
        public TextBuilder BT(string text) { sb.Append(text); return this; }
        public TextBuilder BT(char c) { sb.Append(c); return this; }
        public int v() { return sb.Length; }
        public void f(int length) { sb.Length = length; }
        public TextBuilder wx(int index, string text) { sb.Insert(index, text); return this; }
        public override string ToString() { return sb.ToString(); }
    }
}
