// Stand-in for the Access database file format (.mdb/.accdb, Jet/ACE). No served package reads and
// writes that format, so 002_dcp210L's own file-library classes (DatabaseFileOpener, AccessFile, DatabaseTable, ...) keep a
// database in this plain file store instead: the data source path names a folder, and each table's
// columns, indexes and rows sit in a text file of their own (<table>.table). Saved queries sit in
// "queries.list" and relationships in "relationships.list". The catalogue of tables, the
// MSysObjects system table, is the list of table files. Compiled into 002_dcp210L (and the tests
// that make fixture databases) by a linked <Compile> item.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Stubs.Access {
	/// <summary>A column of a stored table: its name, type name and sizes.</summary>
	internal sealed class StoredColumn {
		public string Name;
		public string Type;
		public int Size;
		public int Precision;
		public int Scale;
		public bool AutoIncrement;
	}

	/// <summary>An index of a stored table.</summary>
	internal sealed class StoredIndex {
		public string Name;
		public bool Primary;
		public bool Unique;
		public List<string> Columns = new List<string>();
	}

	/// <summary>A stored table: its columns, indexes and rows (one value per column).</summary>
	internal sealed class StoredTable {
		public string Name;
		public List<StoredColumn> Columns = new List<StoredColumn>();
		public List<StoredIndex> Indexes = new List<StoredIndex>();
		public List<object[]> Rows = new List<object[]>();
	}

	/// <summary>A saved query: its id, name and SQL text.</summary>
	internal sealed class StoredQuery {
		public int Id;
		public string Name;
		public string Sql;
	}

	/// <summary>A relationship: the columns of one table that refer to the key of another.</summary>
	internal sealed class StoredRelationship {
		public string Name;
		public string FromTable;
		public List<string> FromColumns = new List<string>();
		public string ToTable;
		public List<string> ToColumns = new List<string>();
	}

	/// <summary>
	/// A database kept as a folder of plain text files. Values are written with the invariant
	/// culture; a value's text is escaped so that tabs and line breaks stay inside it, and \N is
	/// null.
	/// </summary>
	internal sealed class AccessFileStore {
		private const string TableExtension = ".table";
		private readonly string folder;

		private AccessFileStore(string folder) {
			this.folder = folder;
		}

		/// <summary>The store at path, or null when there is none.</summary>
		public static AccessFileStore Open(string path) {
			return Directory.Exists(path) ? new AccessFileStore(path) : null;
		}

		/// <summary>Makes an empty store at path (used to make fixture databases).</summary>
		public static AccessFileStore Create(string path) {
			Directory.CreateDirectory(path);
			return new AccessFileStore(path);
		}

		public List<string> TableNames() {
			List<string> names = new List<string>();
			foreach (string file in Directory.GetFiles(folder, "*" + TableExtension)) {
				names.Add(Unescape(Path.GetFileNameWithoutExtension(file)));
			}
			names.Sort(StringComparer.OrdinalIgnoreCase);
			return names;
		}

		private string TablePath(string name) {
			foreach (string file in Directory.GetFiles(folder, "*" + TableExtension)) {
				if (string.Equals(Unescape(Path.GetFileNameWithoutExtension(file)), name, StringComparison.OrdinalIgnoreCase)) {
					return file;
				}
			}
			return null;
		}

		public bool Exists(string name) {
			return TablePath(name) != null;
		}

		/// <summary>The table of that name (any case), or null.</summary>
		public StoredTable Read(string name) {
			string path = TablePath(name);
			if (path == null) {
				return null;
			}
			StoredTable table = new StoredTable();
			table.Name = Unescape(Path.GetFileNameWithoutExtension(path));
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8)) {
				if (line.Length == 0) {
					continue;
				}
				string[] f = line.Split('\t');
				switch (f[0]) {
					case "column":
						StoredColumn c = new StoredColumn();
						c.Name = Unescape(f[1]);
						c.Type = f[2];
						c.Size = int.Parse(f[3], CultureInfo.InvariantCulture);
						c.Precision = int.Parse(f[4], CultureInfo.InvariantCulture);
						c.Scale = int.Parse(f[5], CultureInfo.InvariantCulture);
						c.AutoIncrement = f[6] == "1";
						table.Columns.Add(c);
						break;
					case "index":
						StoredIndex i = new StoredIndex();
						i.Name = Unescape(f[1]);
						i.Primary = f[2] == "1";
						i.Unique = f[3] == "1";
						for (int k = 4; k < f.Length; k++) {
							i.Columns.Add(Unescape(f[k]));
						}
						table.Indexes.Add(i);
						break;
					case "row":
						object[] row = new object[table.Columns.Count];
						for (int k = 0; k < row.Length; k++) {
							row[k] = Parse(table.Columns[k].Type, k + 1 < f.Length ? f[k + 1] : "\\N");
						}
						table.Rows.Add(row);
						break;
				}
			}
			return table;
		}

		/// <summary>Writes the table, replacing any table of the same name.</summary>
		public void Write(StoredTable table) {
			string old = TablePath(table.Name);
			StringBuilder text = new StringBuilder();
			foreach (StoredColumn c in table.Columns) {
				text.Append("column\t").Append(Escape(c.Name)).Append('\t').Append(c.Type).Append('\t')
					.Append(c.Size.ToString(CultureInfo.InvariantCulture)).Append('\t').Append(c.Precision.ToString(CultureInfo.InvariantCulture)).Append('\t')
					.Append(c.Scale.ToString(CultureInfo.InvariantCulture)).Append('\t').Append(c.AutoIncrement ? "1" : "0").Append('\n');
			}
			foreach (StoredIndex i in table.Indexes) {
				text.Append("index\t").Append(Escape(i.Name)).Append('\t').Append(i.Primary ? "1" : "0").Append('\t').Append(i.Unique ? "1" : "0");
				foreach (string c in i.Columns) {
					text.Append('\t').Append(Escape(c));
				}
				text.Append('\n');
			}
			foreach (object[] row in table.Rows) {
				text.Append("row");
				foreach (object value in row) {
					text.Append('\t').Append(Format(value));
				}
				text.Append('\n');
			}
			if (table.Name.IndexOfAny(new[] { '/', '\\', ':' }) >= 0) {
				throw new ArgumentException("A table name cannot hold / \\ or : in this file store: " + table.Name);
			}
			string path = Path.Combine(folder, Escape(table.Name) + TableExtension);
			if (old != null && old != path) {
				File.Delete(old);
			}
			File.WriteAllText(path, text.ToString(), Encoding.UTF8);
		}

		public bool Delete(string name) {
			string path = TablePath(name);
			if (path == null) {
				return false;
			}
			File.Delete(path);
			return true;
		}

		public List<StoredQuery> Queries() {
			List<StoredQuery> list = new List<StoredQuery>();
			string path = Path.Combine(folder, "queries.list");
			if (File.Exists(path)) {
				foreach (string line in File.ReadAllLines(path, Encoding.UTF8)) {
					string[] f = line.Split('\t');
					if (f.Length >= 3) {
						StoredQuery q = new StoredQuery();
						q.Id = int.Parse(f[0], CultureInfo.InvariantCulture);
						q.Name = Unescape(f[1]);
						q.Sql = Unescape(f[2]);
						list.Add(q);
					}
				}
			}
			return list;
		}

		public void WriteQueries(List<StoredQuery> queries) {
			StringBuilder text = new StringBuilder();
			foreach (StoredQuery q in queries) {
				text.Append(q.Id.ToString(CultureInfo.InvariantCulture)).Append('\t').Append(Escape(q.Name)).Append('\t').Append(Escape(q.Sql)).Append('\n');
			}
			File.WriteAllText(Path.Combine(folder, "queries.list"), text.ToString(), Encoding.UTF8);
		}

		public List<StoredRelationship> Relationships() {
			List<StoredRelationship> list = new List<StoredRelationship>();
			string path = Path.Combine(folder, "relationships.list");
			if (File.Exists(path)) {
				foreach (string line in File.ReadAllLines(path, Encoding.UTF8)) {
					string[] f = line.Split('\t');
					if (f.Length >= 5) {
						StoredRelationship r = new StoredRelationship();
						r.Name = Unescape(f[0]);
						r.FromTable = Unescape(f[1]);
						r.FromColumns.AddRange(Unescape(f[2]).Split(','));
						r.ToTable = Unescape(f[3]);
						r.ToColumns.AddRange(Unescape(f[4]).Split(','));
						list.Add(r);
					}
				}
			}
			return list;
		}

		public void WriteRelationships(List<StoredRelationship> relationships) {
			StringBuilder text = new StringBuilder();
			foreach (StoredRelationship r in relationships) {
				text.Append(Escape(r.Name)).Append('\t').Append(Escape(r.FromTable)).Append('\t').Append(Escape(string.Join(",", r.FromColumns.ToArray())))
					.Append('\t').Append(Escape(r.ToTable)).Append('\t').Append(Escape(string.Join(",", r.ToColumns.ToArray()))).Append('\n');
			}
			File.WriteAllText(Path.Combine(folder, "relationships.list"), text.ToString(), Encoding.UTF8);
		}

		private static string Format(object value) {
			if (value == null || value is DBNull) {
				return "\\N";
			}
			if (value is DateTime) {
				return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
			}
			if (value is byte[]) {
				return Convert.ToBase64String((byte[])value);
			}
			if (value is bool) {
				return (bool)value ? "1" : "0";
			}
			IFormattable formattable = value as IFormattable;
			return Escape(formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString());
		}

		/// <summary>The value of a stored text for a column type (the type names of SjT).</summary>
		private static object Parse(string type, string text) {
			if (text == "\\N") {
				return null;
			}
			switch (type) {
				case "BYTE": return byte.Parse(text, CultureInfo.InvariantCulture);
				case "BOOLEAN": return text == "1";
				case "INT": return short.Parse(text, CultureInfo.InvariantCulture);
				case "LONG": return int.Parse(text, CultureInfo.InvariantCulture);
				case "FLOAT": return float.Parse(text, CultureInfo.InvariantCulture);
				case "DOUBLE": return double.Parse(text, CultureInfo.InvariantCulture);
				case "MONEY":
				case "NUMERIC": return decimal.Parse(text, CultureInfo.InvariantCulture);
				case "SHORT_DATE_TIME": return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
				case "GUID": return new Guid(text);
				case "BINARY":
				case "OLE": return Convert.FromBase64String(text);
			}
			return Unescape(text);
		}

		private static string Escape(string text) {
			return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string text) {
			StringBuilder result = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++) {
				char c = text[i];
				if (c == '\\' && i + 1 < text.Length) {
					char n = text[++i];
					result.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				} else {
					result.Append(c);
				}
			}
			return result.ToString();
		}
	}
}
