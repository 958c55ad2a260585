using System;
using System.Text;

namespace cos210O {
	/// <summary>
	/// The part's text builder: dk appends, H is the length, p sets the length, RV inserts,
	/// y and c find text from the start and from the end.
	/// </summary>
	internal class jKj {
		private readonly StringBuilder text;

		public jKj() {
			text = new StringBuilder();
		}

		public jKj(int capacity) {
			text = new StringBuilder(Math.Max(capacity, 0));
		}

		public jKj(string value) {
			text = new StringBuilder(value ?? "");
		}

		public jKj dk(string value) {
			text.Append(value);
			return this;
		}

		public jKj dk(jKj value) {
			text.Append(value == null ? null : value.ToString());
			return this;
		}

		public jKj dk(object value) {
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
		public jKj H(int start, int end) {
			text.Remove(start, end - start);
			return this;
		}

		/// <summary>Inserts the value at the position.</summary>
		public jKj RV(int position, string value) {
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
