using System.IO;

namespace dho210N {
  /// <summary>A local file path; V gives its file name.</summary>
  internal class FdL {
    private readonly string path;

    public FdL(string path) { this.path = path; }
    public string V() { return Path.GetFileName(path); }
  }
}
