namespace System.Data.CData.HubSpot {
  /// <summary>Marks a builder property shown in the property grid although it is not a documented option.</summary>
  [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
  public sealed class MyBrowsableAttribute : Attribute {
  }
}
