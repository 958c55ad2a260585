using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using EvdeFen.Http;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>
	/// Base of the part's table operations (search, insert, update, delete, execute, the list
	/// operations and the connection test): H takes the context, the connection and a request item
	/// made from the input; the items of the server calls come back through eF.
	/// </summary>
	internal class TableOperationBase : IItemReceiver {
		/// <summary>The request item: the input values and the request settings (url, method, format...).</summary>
		protected internal OperationItem cze;
		/// <summary>The data connection.</summary>
		protected internal ProjectDataConnectionBase czi;
		/// <summary>The context the operation runs in.</summary>
		protected internal OperationContext I;
		/// <summary>The response format ("JSON").</summary>
		protected internal string czj;
		/// <summary>Set when the server answers a write with the written entity.</summary>
		protected internal bool czh;
		/// <summary>Set when the write is sent in batches.</summary>
		protected internal bool czw;
		/// <summary>The item attribute that holds the link of each row.</summary>
		protected internal string czx;
		/// <summary>Set when the operation reads the whole result itself.</summary>
		protected internal bool S;
		/// <summary>Set when the operation reads key values.</summary>
		protected internal bool R;
		/// <summary>Set when the operation asks the server for the row count.</summary>
		protected internal bool q;
		/// <summary>Set when the columns are read from the service metadata.</summary>
		protected internal bool dbh;
		/// <summary>Set by the operations: the entity set address of a search, the HTTP method of an update.</summary>
		protected internal string M;
		/// <summary>Set when ETags go with the request.</summary>
		protected internal bool useETags;
		/// <summary>Set when the request URL uses the id of the entity.</summary>
		protected internal bool useIdUrl = true;
		/// <summary>The rows the write sent: one, or the rows of a batch.</summary>
		protected internal int rowsWritten = 1;

		/// <summary>Takes the context: its connection, and a request item with the input values.</summary>
		public void H(OperationContext context) {
			I = context;
			czi = ContextAccessors.GetConnection(context);
			cze = context.FR();
			Bc.CopyAttributes(context.Fe(), cze, false);
		}

		/// <summary>Sets whether the request URL uses the id of the entity.</summary>
		public void c(bool value) {
			useIdUrl = value;
		}

		/// <summary>Sets whether ETags go with the request.</summary>
		public void E(bool value) {
			useETags = value;
		}

		/// <summary>Each item a server call returns: handed on as an output row.</summary>
		public virtual void eF(OperationItem item) {
			I.FO();
		}

		public string eI() {
			return "";
		}

		/// <summary>The columns of the write being built, by service name, with their JSON values.</summary>
		protected internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		/// <summary>Adds a column and its JSON value to the body, under the column's service name.</summary>
		public void h(ColumnInfo column, string value, TableInfo table, string prefix, gcY<string, ColumnInfo> columns) {
			fields.Add(new KeyValuePair<string, string>(prefix + Bc.Coalesce(column.GetExtraInfo("other:internalname"), column.GetColumnName()), value));
		}

		/// <summary>A value as JSON: text quoted, numbers and booleans bare, null.</summary>
		public string s(SqlColumn column, SqlValue value) {
			if (value == null || value.IsNull()) {
				return "null";
			}
			switch (value.GetValueType()) {
				case SqlValueType.NUMBER:
				case SqlValueType.INT:
					return value.GetValueAsString();
				case SqlValueType.BOOLEAN:
					return Bc.GetBoolean(value.GetValueAsString(), false) ? "true" : "false";
			}
			return new JsonText(value.GetValueAsString()).ToString();
		}

		/// <summary>The navigation links the SET columns name (compile-only: none are written here).</summary>
		public object E(Wt schema, SqlParser parser) {
			return null;
		}

		/// <summary>The entity type of the links (compile-only).</summary>
		public object z(TableInfo table) {
			return null;
		}

		/// <summary>The links as text: none are written here.</summary>
		public string D(object links, object type, string indent, string prefix) {
			return "";
		}

		/// <summary>The columns of the write as a JSON object.</summary>
		protected internal string Body() {
			System.Text.StringBuilder body = new System.Text.StringBuilder("{");
			foreach (KeyValuePair<string, string> field in fields) {
				if (body.Length > 1) {
					body.Append(',');
				}
				body.Append(new JsonText(field.Key)).Append(':').Append(field.Value);
			}
			return body.Append('}').ToString();
		}

		/// <summary>Whether every column of the table is read with $expand: when a selected column is a navigation column.</summary>
		public static bool E(ColumnInfo[] columns, IDataConnection connection, SqlQueryStatement select, bool defaultValue) {
			if (columns == null || select == null) {
				return defaultValue;
			}
			foreach (ColumnInfo column in columns) {
				if (HO(column) && Bc.GetBoolean(column.GetExtraInfo("other:expandall"), false)) {
					return true;
				}
			}
			return defaultValue;
		}

		/// <summary>The name a column has in the service.</summary>
		public static string HH(ColumnInfo column) {
			return Bc.Coalesce(column.GetExtraInfo("other:internalname"), column.GetColumnName());
		}

		/// <summary>Whether the column is a navigation column, read with $expand.</summary>
		public static bool HO(ColumnInfo column) {
			return Bc.GetBoolean(column.GetExtraInfo("other:navigation"), false);
		}

		/// <summary>Adds the name to the select list once.</summary>
		public static void T(string name, TextBuilder builder, gBj<string> selected) {
			if (string.IsNullOrEmpty(name) || (selected != null && selected.Contains(name))) {
				return;
			}
			if (selected != null) {
				selected.Add(name);
			}
			if (builder.H() > 0) {
				builder.dk(",");
			}
			builder.dk(name);
		}

		/// <summary>The EDM type name of an engine data type (a DbType number).</summary>
		public static string v(int dataType) {
			return EdmTypeNames.a(dataType);
		}

		/// <summary>A JSON string literal.</summary>
		private sealed class JsonText {
			private readonly string text;

			public JsonText(string value) {
				StringBuilder quoted = new StringBuilder("\"");
				foreach (char c in value ?? "") {
					switch (c) {
						case '"': quoted.Append("\\\""); break;
						case '\\': quoted.Append("\\\\"); break;
						case '\n': quoted.Append("\\n"); break;
						case '\r': quoted.Append("\\r"); break;
						case '\t': quoted.Append("\\t"); break;
						default:
							if (c < ' ') {
								quoted.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
							} else {
								quoted.Append(c);
							}
							break;
					}
				}
				text = quoted.Append('"').ToString();
			}

			public override string ToString() {
				return text;
			}
		}
	}
}
