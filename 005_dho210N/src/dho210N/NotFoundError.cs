namespace dho210N {
  /// <summary>The error of a request whose target does not exist (404); callers report it as Success false.</summary>
  internal class NotFoundError : VC {
    public NotFoundError(string message) : base("404", message) {}
  }
}
