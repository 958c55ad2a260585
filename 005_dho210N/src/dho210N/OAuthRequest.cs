using System.Text;

namespace dho210N {
  /// <summary>
  /// An OAuth request being built: its parameters (am) and the address it goes to, which N
  /// replaces.
  /// </summary>
  internal class OAuthRequest {
    private readonly KeyValueTable parameters = new KeyValueTable();

    public OAuthRequest(string url) {
      Url = url;
    }

    public string Url { get; private set; }

    public KeyValueTable am() {
      return parameters;
    }

    public void N(string url) {
      Url = url;
    }

    /// <summary>The parameters as form text (name=value&amp;...), empty values left out.</summary>
    public string Form() {
      StringBuilder sb = new StringBuilder();
      foreach (string name in ax.k(parameters, false)) {
        string value = parameters.C(name) as string;
        if (string.IsNullOrEmpty(value))
          continue;
        if (sb.Length > 0)
          sb.Append('&');
        sb.Append(System.Uri.EscapeDataString(name)).Append('=').Append(System.Uri.EscapeDataString(value));
      }
      return sb.ToString();
    }
  }
}
