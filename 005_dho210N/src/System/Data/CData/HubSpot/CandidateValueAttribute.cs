namespace System.Data.CData.HubSpot {
  /// <summary>The comma-separated drop-down choices that HubSpotConnectionStringBuilderConverter offers.</summary>
  [AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
  public sealed class CandidateValueAttribute : Attribute {
    /// <summary>
    /// The choices are stored unsplit, exactly as written.
    /// </summary>
    public CandidateValueAttribute(string value) {
      Value = value;
    }

    public string Value { get; private set; }
  }
}
