using System.Text;

namespace DevOpsConnector {
	/// <summary>
	/// Reads "name=value;name='quoted; value';..." one pair at a time. Values may be quoted with '
	/// or " (a doubled quote stands for itself) or wrapped in braces; names and plain values are
	/// trimmed. ReadNext returns null at the end.
	/// </summary>
	internal class ConnectionStringReader {
		private readonly string text;
		private int pos;
		private char separator = ';';

		public ConnectionStringReader(string text) {
			this.text = text ?? "";
		}

		/// <summary>
		/// The character between pairs (';' unless set).
		/// </summary>
		public void T(char separator) {
			this.separator = separator;
		}

		/// <summary>
		/// Entries may be bare names (no "="), as in a permission list; the reader takes them
		/// either way, as a name with an empty value.
		/// </summary>
		public void d(bool allowBareNames) {
		}

		public ConnectionStringPair d() {
			return ReadNext();
		}

		public ConnectionStringPair ReadNext() {
			while (pos < text.Length && (text[pos] == separator || char.IsWhiteSpace(text[pos]))) pos++;
			if (pos >= text.Length) return null;
			int eq = text.IndexOf('=', pos);
			int semi = text.IndexOf(separator, pos);
			if (eq < 0 || (semi >= 0 && semi < eq)) {
				string bare = (semi < 0 ? text.Substring(pos) : text.Substring(pos, semi - pos)).Trim();
				pos = semi < 0 ? text.Length : semi + 1;
				return new ConnectionStringPair(bare, "");
			}
			string key = text.Substring(pos, eq - pos).Trim();
			pos = eq + 1;
			while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
			string value;
			if (pos < text.Length && (text[pos] == '\'' || text[pos] == '"' || text[pos] == '{')) {
				char close = text[pos] == '{' ? '}' : text[pos];
				StringBuilder sb = new StringBuilder();
				pos++;
				while (pos < text.Length) {
					char c = text[pos];
					if (c == close) {
						if (close != '}' && pos + 1 < text.Length && text[pos + 1] == close) {
							sb.Append(c);
							pos += 2;
							continue;
						}
						pos++;
						break;
					}
					sb.Append(c);
					pos++;
				}
				value = sb.ToString();
				int next = text.IndexOf(separator, pos);
				pos = next < 0 ? text.Length : next + 1;
			} else {
				int next = text.IndexOf(separator, pos);
				value = (next < 0 ? text.Substring(pos) : text.Substring(pos, next - pos)).Trim();
				pos = next < 0 ? text.Length : next + 1;
			}
			return new ConnectionStringPair(key, value);
		}
	}
}
