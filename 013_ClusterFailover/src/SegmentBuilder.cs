using System;
using System.Text;

namespace Cluster.Failover {
  /// <summary>Builds text from segments; each append returns the builder for chaining.</summary>
  internal sealed class SegmentBuilder {
    private readonly StringBuilder text = new StringBuilder();

    public SegmentBuilder Append(char value) {
      text.Append(value);
      return this;
    }

    public SegmentBuilder Append(string value) {
      // A null string appends nothing.
      text.Append(value);
      return this;
    }

    public SegmentBuilder AppendValue(object value) {
      // Invariant culture, so 1.5 is written "1.5" whatever the thread's culture. Null writes
      // nothing.
      text.Append(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
      return this;
    }

    public int GetLength() {
      return text.Length;
    }

    public override string ToString() {
      return text.ToString();
    }
  }
}
