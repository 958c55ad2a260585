using System;
using System.Text;

namespace cos210O {
	/// <summary>
	/// The part's text builder: dk appends, H is the length, p sets the length, RV inserts,
	/// y and c find text from the start and from the end.
	/// </summary>
	internal class TextBuilder {
		private readonly StringBuilder text;

		public TextBuilder() {
			text = new StringBuilder();
		}

		public TextBuilder(int capacity) {
			text = new StringBuilder(Math.Max(capacity, 0));
		}

		public TextBuilder(string value) {
			text = new StringBuilder(value ?? "");
		}

		public TextBuilder dk(string value) {
			text.Append(value);
			return this;
		}

		public TextBuilder dk(TextBuilder value) {
			text.Append(value == null ? null : value.ToString());
			return this;
		}

		public TextBuilder dk(object value) {
			text.Append(value);
			return this;
		}

		/// <summary>The length.</summary>
		public int H() {
			return text.Length;
		}

		/// <summary>Sets the length; 0 empties the builder.</summary>
		public void p(int length) {
			text.Length = length;
		}

		/// <summary>Removes the text from start up to (not including) end.</summary>
		public TextBuilder H(int start, int end) {
			text.Remove(start, end - start);
			return this;
		}

		/// <summary>Inserts the value at the position.</summary>
		public TextBuilder RV(int position, string value) {
			text.Insert(position, value);
			return this;
		}

		/// <summary>The first position of the value, or -1.</summary>
		public int y(string value) {
			return text.ToString().IndexOf(value, StringComparison.Ordinal);
		}

		/// <summary>The last position of the value, or -1.</summary>
		public int c(string value) {
			return text.ToString().LastIndexOf(value, StringComparison.Ordinal);
		}

		public override string ToString() {
			return text.ToString();
		}
	}
}
