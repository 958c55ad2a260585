using System;

namespace System.Data.CData.AzureDevOps {
  /// <summary>
  /// Marks a connection property that the designer shows.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
  public sealed class MyBrowsableAttribute : Attribute {
    public MyBrowsableAttribute() : base() {}
  }
}
