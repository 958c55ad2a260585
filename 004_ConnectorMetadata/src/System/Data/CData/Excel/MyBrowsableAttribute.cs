using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.Excel {
  /// <summary>
  /// Allowed once per property and not inherited by overrides; NamedInt is 0 unless set.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
  public sealed class MyBrowsableAttribute : Attribute {
    int namedInt;
    public MyBrowsableAttribute() : base() {}
    public int NamedInt {
      get { return namedInt; }
      set { namedInt = value; }
    }
  }
}
