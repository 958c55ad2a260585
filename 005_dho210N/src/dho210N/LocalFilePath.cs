using System.IO;

namespace dho210N {
  /// <summary>A local file path; V gives its file name.</summary>
  internal class LocalFilePath {
    private readonly string path;

    public LocalFilePath(string path) { this.path = path; }
    public string V() { return Path.GetFileName(path); }
  }
}
