using EvdeFen.Script;
using EvdeFen.Sql;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

namespace dho210N {
  /// <summary>Text being built: va appends, t gives the length or deletes a range, L sets the length or replaces a range, M finds the last match, jP inserts.</summary>
  internal class TextBuilder {
    private readonly StringBuilder sb = new StringBuilder();
    public TextBuilder(){}
    public TextBuilder(string s){ sb.Append(s); }
    public TextBuilder L(int start, int end, string s){ sb.Remove(start, end - start); sb.Insert(start, s); return this; }
    public TextBuilder va(object value){ sb.Append(value); return this; }
    public int t(){ return sb.Length; }
    public TextBuilder t(int start, int end){ sb.Remove(start, end - start); return this; }
    public void L(int length){ sb.Length = length; }
    public void S(int length){ sb.Length = length; }
    public int M(string s){ return sb.ToString().LastIndexOf(s, StringComparison.Ordinal); }
    public TextBuilder jP(int index, string s){ sb.Insert(index, s); return this; }
    public override string ToString(){ return sb.ToString(); }
  }
}
