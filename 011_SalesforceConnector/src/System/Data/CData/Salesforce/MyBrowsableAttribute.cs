using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System.Data.CData.Salesforce {
  /// <summary>
  /// Marks the authentication properties of the builder (User, Password, SecurityToken).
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
