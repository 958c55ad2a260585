using System;

namespace System.Data.CData.Xero {
  /// <summary>
  /// Marker attribute for connection properties that the designer grid shows; NamedInt carries its
  /// only data. Twin of 009's System.Data.CData.OData.MyBrowsableAttribute.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, Inherited=false, AllowMultiple=false)]
  public sealed class MyBrowsableAttribute : Attribute {
    public MyBrowsableAttribute() {
    }
    private int namedInt;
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
