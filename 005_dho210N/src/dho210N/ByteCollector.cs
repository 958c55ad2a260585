using System.IO;

namespace dho210N {
  /// <summary>Collects bytes (Bf) into one array (J).</summary>
  internal class ByteCollector {
    private readonly MemoryStream stream = new MemoryStream();

    public void Bf(byte[] bytes) { stream.Write(bytes, 0, bytes.Length); }
    public byte[] J() { return stream.ToArray(); }
  }
}
