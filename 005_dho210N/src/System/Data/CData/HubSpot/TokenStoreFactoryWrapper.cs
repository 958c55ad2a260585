namespace System.Data.CData.HubSpot {
  /// <summary>Holds the caller's OAuth token store factory for every data connection.</summary>
  internal class TokenStoreFactoryWrapper {
    public TokenStoreFactoryWrapper(object factory) {
      Factory = factory;
    }

    public object Factory { get; private set; }
  }
}
