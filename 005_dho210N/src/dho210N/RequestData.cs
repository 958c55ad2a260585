using System.Collections.Generic;

namespace dho210N {
  /// <summary>
  /// A request a handler describes for its HTTP client: address (Yj), method (q), body (C), the
  /// paths its rows are read at (Y) and the paths of named columns (X).
  /// </summary>
  internal class RequestData {
    public string Url;
    public string Method;
    public string Body;
    public readonly List<string> RowPaths = new List<string>();
    public readonly Dictionary<string, string> ColumnPaths = new Dictionary<string, string>();

    public void C(string body) { Body = body; }
    public void Yj(string url) { Url = url; }
    public void Y(string rowPath) { RowPaths.Add(rowPath); }
    public void q(string method) { Method = method; }
    public void X(string column, string path) { ColumnPaths[column] = path; }
  }
}
