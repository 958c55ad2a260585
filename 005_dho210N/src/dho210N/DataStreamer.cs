using System;
using System.IO;
using System.Text;

namespace dho210N {
  /// <summary>Collects the pieces of a reply body as they arrive; the content is all of them so far, as UTF-8 text.</summary>
  internal class DataStreamer {
    private readonly MemoryStream received = new MemoryStream();

    public void Push(byte[] buffer) {
      received.Write(buffer, 0, buffer.Length);
    }

    public string GetContent() {
      return Encoding.UTF8.GetString(received.ToArray());
    }
  }
}
