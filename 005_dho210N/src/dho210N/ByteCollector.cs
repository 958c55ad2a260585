using System.IO;

namespace dho210N {
  /// <summary>Collects bytes (Write) into one array (ToArray).</summary>
  internal class ByteCollector {
    private readonly MemoryStream stream = new MemoryStream();

    public void Write(byte[] bytes) { stream.Write(bytes, 0, bytes.Length); }
    public byte[] ToArray() { return stream.ToArray(); }
  }
}
