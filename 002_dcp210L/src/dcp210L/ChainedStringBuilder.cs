using System;
using System.Text;

namespace dcp210L {
	/// <summary>
	/// A string builder whose YB appends and returns the builder.
	/// </summary>
	internal class ChainedStringBuilder {
		private readonly StringBuilder text = new StringBuilder();

		public ChainedStringBuilder YB(string value) {
			text.Append(value);
			return this;
		}

		public override string ToString() {
			return text.ToString();
		}
	}
}
