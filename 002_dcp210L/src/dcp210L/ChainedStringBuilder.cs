using System;
using System.Text;

namespace dcp210L {
	/// <summary>
	/// A string builder whose Append appends and returns the builder.
	/// </summary>
	internal class ChainedStringBuilder {
		private readonly StringBuilder text = new StringBuilder();

		public ChainedStringBuilder Append(string value) {
			text.Append(value);
			return this;
		}

		public override string ToString() {
			return text.ToString();
		}
	}
}
