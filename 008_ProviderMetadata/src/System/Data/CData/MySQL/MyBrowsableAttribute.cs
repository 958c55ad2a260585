using System;

namespace System.Data.CData.MySQL {
  /// <summary>
  /// Carries a single integer setting; nothing shown here reads it.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple=false, Inherited = false)]
  public sealed class MyBrowsableAttribute : Attribute {
    public MyBrowsableAttribute() : base() {
    }

    private int namedInt;
    public int NamedInt {
      get { return this.namedInt; }
      set { this.namedInt = value; }
    }
  }
}
