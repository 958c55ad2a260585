/*
 * Marks a property with one settable integer, NamedInt, which starts at 0 when not set; the
 * attribute itself only stores the value.
 */
using System;

namespace System.Data.CData.Access {
  /// <include file='AccessDataAdapter.xml' path='docs/class[@name="MyBrowsableAttribute"]/*'/>
  [AttributeUsage(AttributeTargets.Property, Inherited=false, AllowMultiple=false)]
  public sealed class MyBrowsableAttribute : Attribute {
    public MyBrowsableAttribute() {
    }
    private int namedInt;
    /// <include file='AccessDataAdapter.xml' path='docs/property[@name="MyBrowsableAttribute.Value"]/*'/>
    public int NamedInt {
      get {
        return this.namedInt;
      }
      set {
        this.namedInt = value;
      }
    }
  }
}
