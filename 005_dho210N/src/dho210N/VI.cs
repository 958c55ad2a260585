namespace dho210N {
  /// <summary>The error of a request the service refused for its credentials.</summary>
  internal class VI : VC {
    public VI(string code, string message) : base(code, message) {}
  }
}
