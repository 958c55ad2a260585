namespace System.Data.CData.OData {
  /// <summary>Wraps a caller's token store factory, an object of any type.</summary>
  internal class ReflectiveTokenStoreFactory {
    private readonly object factory;

    public ReflectiveTokenStoreFactory(object factory) {
      this.factory = factory;
    }
  }
}
