using System.Collections.Generic;

namespace dho210N {
  /// <summary>The values of a row by position (X: get, F: set, I: count).</summary>
  internal class RowValues : List<object> {
    public RowValues(){}
    public RowValues(int size){ for (int i = 0; i < size; i++) Add(null); }
    public int I(){ return Count; }
    public object X(int index){ return index >= 0 && index < Count ? this[index] : null; }
    public void F(int index, object value){ while (Count <= index) Add(null); this[index] = value; }
  }
}
