using System;
using System.Collections.Generic;
using Stubs.Access;

namespace dcp210L {
	/// <summary>
	/// An open database file: its tables (each read once and kept while the file is open), the
	/// MSysObjects catalogue, the saved queries and the relationships.
	/// </summary>
	internal sealed class AccessFile {
		private readonly AccessFileStore store;
		private readonly bool readOnly;
		private readonly Dictionary<string, DatabaseTable> tables = new Dictionary<string, DatabaseTable>(StringComparer.OrdinalIgnoreCase);

		internal AccessFile(AccessFileStore store, bool readOnly) {
			this.store = store;
			this.readOnly = readOnly;
		}

		/// <summary>Whether the file is open read-only (it was opened in recovery).</summary>
		public bool mx() {
			return readOnly;
		}

		/// <summary>Closes the file.</summary>
		public void Close() {
			tables.Clear();
		}

		/// <summary>The file format.</summary>
		public string GetFormat() {
			return "plain file store";
		}

		/// <summary>The table of that name (any case); null for a saved query's name; an error for any other name.</summary>
		public DatabaseTable GetTable(string name) {
			DatabaseTable table;
			if (name == null) {
				return null;
			}
			if (!tables.TryGetValue(name, out table)) {
				StoredTable stored = store.Read(name);
				if (stored == null) {
					if (store.Queries().Exists(q => string.Equals(q.Name, name, StringComparison.OrdinalIgnoreCase))) {
						return null;
					}
					throw new Exception("Table or view with name '" + name + "' does not exist.");
				}
				table = new DatabaseTable(this, stored, false);
				tables[name] = table;
			}
			return table;
		}

		/// <summary>A system table: MSysObjects, the catalogue of tables (Name, Type 1).</summary>
		public DatabaseTable GetSystemTable(string name) {
			if (!string.Equals(name, "MSysObjects", StringComparison.OrdinalIgnoreCase)) {
				return null;
			}
			StoredTable catalog = new StoredTable();
			catalog.Name = "MSysObjects";
			StoredColumn nameColumn = new StoredColumn();
			nameColumn.Name = "Name";
			nameColumn.Type = "TEXT";
			StoredColumn typeColumn = new StoredColumn();
			typeColumn.Name = "Type";
			typeColumn.Type = "INT";
			catalog.Columns.Add(nameColumn);
			catalog.Columns.Add(typeColumn);
			foreach (string table in store.TableNames()) {
				catalog.Rows.Add(new object[] { table, (short)1 });
			}
			return new DatabaseTable(this, catalog, true);
		}

		/// <summary>The user tables: name and description of each.</summary>
		public RtR<string[]> GetTableNames() {
			RtR<string[]> names = new RtR<string[]>();
			foreach (string table in store.TableNames()) {
				names.Add(new string[] { table, null });
			}
			return names;
		}

		/// <summary>The saved queries.</summary>
		public RtR<SavedQueryDefinition> GetSavedQueries() {
			RtR<SavedQueryDefinition> queries = new RtR<SavedQueryDefinition>();
			foreach (StoredQuery query in store.Queries()) {
				queries.Add(new SavedQueryDefinition(query));
			}
			return queries;
		}

		/// <summary>All relationships.</summary>
		public RtR<TableRelationship> GetRelationships() {
			RtR<TableRelationship> relationships = new RtR<TableRelationship>();
			foreach (StoredRelationship r in store.Relationships()) {
				relationships.Add(new TableRelationship(r, GetTable(r.FromTable), GetTable(r.ToTable)));
			}
			return relationships;
		}

		/// <summary>The relationships a table takes part in.</summary>
		public RtR<TableRelationship> GetTableRelationships(DatabaseTable table) {
			RtR<TableRelationship> relationships = new RtR<TableRelationship>();
			if (table == null) {
				return relationships;
			}
			foreach (TableRelationship r in GetRelationships()) {
				if (r.GetFromTable() == table || r.GetToTable() == table) {
					relationships.Add(r);
				}
			}
			return relationships;
		}

		internal void Save(StoredTable table) {
			store.Write(table);
		}

		/// <summary>Makes a new table; a table of that name must not exist.</summary>
		internal DatabaseTable Create(StoredTable table) {
			if (readOnly) {
				throw new InvalidOperationException("The database is open read-only.");
			}
			if (store.Exists(table.Name)) {
				throw new InvalidOperationException("Table already exists: " + table.Name);
			}
			store.Write(table);
			tables.Remove(table.Name);
			return GetTable(table.Name);
		}

		internal void Drop(string name) {
			store.Delete(name);
			tables.Remove(name);
		}
	}
}
