namespace SharePointConnector {
  /// <summary>
  /// The paging half of DataRequestBase that JsonGetOperation calls on the shared get operation
  /// when paging is on: whether a row belongs to the page, and handing it on.
  /// </summary>
  internal partial class DataRequestBase {
    public bool a(RSSBus.RSBItem item) {
      throw new System.NotImplementedException("DataRequestBase.a");
    }

    public void U(RSSBus.RSBItem item) {
      throw new System.NotImplementedException("DataRequestBase.U");
    }
  }
}
