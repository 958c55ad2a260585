namespace dho210N {
  /// <summary>Hears the status of the replies a RestRequest gets.</summary>
  internal interface IHttpListener {
    void StatusReceived(int statusCode, string description);
  }
}
