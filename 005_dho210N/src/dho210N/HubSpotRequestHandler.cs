/*
 * Holds the state of one HubSpot call and turns its SQL statement into request settings and JSON
 * bodies. LoadCall must run first: it stores the operation context, input item, connection and
 * parsed query and resolves the target table. PrepareCriteria then sets up the criteria builder
 * and the table's column metadata, which the body builders p, H and I, the value helpers V and F
 * and the row handler V(row, context) read, so it must run before them. Column values come from C,
 * and each column's metadata decides whether, where and in what form its value is written.
 */
using System;
using System.Collections.Generic;
using dho210N;
using EvdeFen.Sql;

namespace dho210N {
	internal class HubSpotRequestHandler {
		protected internal EvdeFen.Sql.SqlParser L = null;

		protected internal string callTable = null;

		protected internal EvdeFen.Sql.TableInfo R = null;

		protected internal TableColumns callTableColumns = null;

		protected internal EvdeFen.Sql.SqlStatement callStatement = null;

		protected internal EvdeFen.Sql.StatementType callStatementType;

		protected internal string t = null;

		protected internal string o = null;

		protected internal string c = null;

		/// <summary>
		/// Set by LoadCall to what a.xR returns for _getRecent, with true as its second argument.
		/// </summary>
		protected internal bool u = false;
		
		protected internal ObjectList<HubSpotScriptItem> m = new ObjectList<HubSpotScriptItem>();

		protected internal HubSpotOperationContext v = null;

		protected internal HubSpotScriptItem T = null;

		protected internal CC a = null;

		protected internal HubSpotCriteriaBuilder criteriaBuilder = null;

		protected internal void LoadCall(HubSpotOperationContext context) {
			this.v = context;
			T = context.GetInputItem();
			a = (CC)context.GetObject("connection");
			ax.Ur(context.GetInputItem(), T, false);
			ax.a(T, HubSpotAddresses.V, HubSpotAddresses.R, HubSpotAddresses.cnr, HubSpotAddresses.G, "EQUALS");
			L = (EvdeFen.Sql.SqlParser)context.GetObject("query");
			// The table name comes from the parsed statement when there is one, otherwise from the
			// input item's tablename value; R is resolved only for a named table that is not a
			// stored-procedure call and stays null in the other cases.
			callTable = ((L != null) && ((L.GetStatement() != null))) ? L.GetStatement().GetTableName() : T.GetValue("tablename");
			if (callTable != null) {
				bool storedProcedure = (L != null) && L.IsStoredProcedure();
				if (!storedProcedure) {
					R = gg.D(context, callTable, true);
				}
			}

			HubSpotRequestSettings.u(a, T);
			u = a.xR("_getRecent", true);
		}

		/// <summary>
		/// Needs LoadCall to have set a, callTable and a non-null L, since L.GetStatement is called
		/// here without a check.
		/// </summary>
		protected internal void PrepareCriteria() {
			criteriaBuilder = new HubSpotCriteriaBuilder();
			callTableColumns = gg.X(a, callTable);
			criteriaBuilder.SetTableColumns(callTableColumns);
			callStatement = L.GetStatement();
			criteriaBuilder.SetStatement(callStatement);
			callStatementType = L.GetStatementType();
			criteriaBuilder.SetStatementType(callStatementType);
		}

		/// <summary>
		/// When ax.LZ is false for the APIKey property, the key goes through b and is sent as a
		/// request parameter named hapikey with requireaccesstoken set to false; otherwise the call
		/// throws unless ax.LZ is false for the oauthaccesstoken property.
		/// </summary>
		public void SetCredentials() {
			c = a.GetConnectionProperty("APIKey");
			if (!ax.LZ(c)) {
				c = b(c);
				T.SetValue("paramnames#", "h" + "api" + "key");
				T.SetValue("paramvalues#", c);
				T.SetValue("requireaccesstoken", "false");
			} else {
				if (ax.LZ(a.GetConnectionProperty("oauthaccesstoken"))) {
					throw HubSpotErrors.D("Error", "All queries against HubSpot must be authenticated. Please consult the help for information on how to authenticate to HubSpot.", new object[0]);
				}
			}
		}

		/// <summary>
		/// Returns the value of the first statement column that ax.fc matches, evaluated through
		/// gg.t; it returns an empty string, not null, when no column matches.
		/// </summary>
		public string k(string columnName) {
			foreach (EvdeFen.Sql.SqlColumn column in callStatement.GetColumns()) {
				if (ax.fc(column.GetColumnName(), columnName)) {
					ComparisonOperand value = new ComparisonOperand();
					gg.t((EvdeFen.Sql.SqlValueExpression)column.GetValueExpr(), value);
					return value.l;
				}
			}

			return "";
		}

		/// <summary>
		/// Returns null unless the value passes both ax checks and is not 0; numbers below
		/// 10000000000 are multiplied by 1000, so 1600000000 becomes 1600000000000 while
		/// 1600000000000 is returned as it is.
		/// </summary>
		protected internal string w(string value) {
			string result = null;

			if (!(ax.LZ(value) || !ax.LY(value) || value.Equals("0"))) {
				long time = long.Parse(value);

				if (time < 10000000000L) {
					time *= 1000L;
				}

				result = time.ToString();
			}

			return result;
		}

		/// <summary>
		/// Builds the whole create or update body: a table that ax.fc matches to tickets gets the
		/// bare properties array, every other table gets it inside an object, and Deals also gets
		/// an associations object when any association column is present.
		/// </summary>
		protected internal string p(string table, string nameKey, string valueKey) {
			TextBuilder builder = new TextBuilder();
			KeyValueTable values = C(callStatement.GetColumns());

			if (!ax.fc(table, "tickets")) {
				builder.va("{\r\n  ");
			}

			if (JavaStrings.EqualsIgnoreCase(table, "Deals") && (values.ContainsKey("associatedvids") || values.ContainsKey("associatedcompanyids") || values.ContainsKey("associateddealids"))) {
				bool written = false;
				builder.va("\"associations\": {");

				if (values.ContainsKey("associatedvids")) {
					written = true;
					// A value that ax.LZ flags is written as JSON null; any other is put inside
					// brackets as given, so 1,2 becomes [1,2].
					string ids = ax.LZ((string)values.C("associatedvids")) ? "null" : "[" + values.C("associatedvids") + "]";
					builder.va("\r\n    \"associatedVids\": " + ids);
				}

				if (values.ContainsKey("associatedcompanyids")) {
					// written decides whether a comma must precede the next association; the last
					// group leaves it unset because nothing follows it.
					if (written) {
						builder.va(",");
					}

					written = true;
					string ids = ax.LZ((string)values.C("associatedcompanyids")) ? "null" : "[" + values.C("associatedcompanyids") + "]";
					builder.va("\r\n    \"associatedCompanyIds\": " + ids);
				}

				if (values.ContainsKey("associateddealids")) {
					if (written) {
						builder.va(",");
					}

					string ids = ax.LZ((string)values.C("associateddealids")) ? "null" : "[" + values.C("associateddealids") + "]";
					builder.va("\r\n    \"associatedDealIds\": " + ids);
				}

				builder.va("\r\n  },\r\n");
			}

			builder.va(p(table, nameKey, valueKey, true));

			if (!ax.fc(table, "tickets")) {
				builder.va("\r\n}");
			}

			return builder.ToString();
		}

		/// <summary>
		/// Builds the properties array with one object per column that has a select name, nameKey
		/// holding that name and valueKey the converted value; wrapped adds the properties key
		/// except for the tickets table.
		/// </summary>
		protected internal string p(string table, string nameKey, string valueKey, bool wrapped) {
			TextBuilder builder = new TextBuilder();
			if (wrapped && !ax.fc(table, "tickets")) {
				builder.va("  \"properties\":");
			}

			builder.va(" [\r\n");
			KeyValueTable values = C(callStatement.GetColumns());
			// Dropping this key means that column never appears in the array.
			values.Remove("additional email addresses");
			string[] names = ax.Ld(values);
			foreach (string name in names) {
				EvdeFen.Sql.ColumnInfo column = callTableColumns.I(name);
				string selectName = column.GetExtraInfo("other:selectname");
				int dataType = column.GetDataType();
				string value = (string)values.C(name);

				// Read-only columns are always skipped; values that ax.LZ flags are skipped too,
				// except in an UPDATE, where they are still written.
				if (((ax.LZ(value) && (callStatementType != EvdeFen.Sql.StatementType.UPDATE))) || column.GetIsReadonly()) {
					continue;
				}

				if (!ax.LZ(selectName)) {
					bool aggregate = ax.fM(column.GetExtraInfo("other:isaggregate"), false);
					bool csv = ax.fM(column.GetExtraInfo("other:iscsv"), false);
					string typeName = ((aggregate) || (csv)) ? "aggregate" : DataTypeNames.A(dataType);
					int type = gg.YA(typeName, JsonValueKinds<FO>.m);
					value = V(value, dataType, aggregate, csv);

					if (!ax.LZ(column.GetExtraInfo("other:optionvalues"))) {
						value = F(value, column, false);
					}

					if ((type == JsonValueKinds<FO>.T) && !aggregate) {
						value = ax.dr(value);
					}

					if ((builder.t() > 0) && (builder.M("}") == (builder.t() - 1))) {
						builder.va(",\r\n");
					}

					builder.va("    {\r\n");
					builder.va("      \"" + nameKey + "\": " + ax.dr(selectName) + ",\r\n");
					// An empty value is written as an empty JSON string so the object still has a
					// value after the colon.
					string text = ((value.Equals(""))) ? "\"\"" : value;
					builder.va("      \"" + valueKey + "\": " + text + "\r\n");
					builder.va("    }");
				}
			}

			builder.va("\r\n  ]");
			return builder.ToString();
		}

		/// <summary>
		/// Keys are lower-cased, so later lookups such as associatedvids match whatever case the
		/// SQL used for the column.
		/// </summary>
		protected internal KeyValueTable C(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns) {
			KeyValueTable values = new KeyValueTable();
			ComparisonOperand value = new ComparisonOperand();
			foreach (EvdeFen.Sql.SqlColumn column in columns) {
				gg.t((EvdeFen.Sql.SqlValueExpression)column.GetValueExpr(), value);
				values.E(column.GetColumnName().ToLower(), ax.fJ(value.l, ""));
			}

			return values;
		}

		/// <summary>
		/// With reverse false, a value equal to the first part of a two-part option entry becomes
		/// its second part; reverse true maps the second part back to the first. Entries without
		/// exactly two parts are ignored, and a value with no match comes back unchanged. The
		/// Contains test looks for a substring, so it skips the scan only when the value appears
		/// nowhere in the option text.
		/// </summary>
		public string F(string value, EvdeFen.Sql.ColumnInfo column, bool reverse) {
			bool useLabels = ax.fM(T.GetValue("UseDropdownLabels"), true);

			if (useLabels) {
				string options = column.GetExtraInfo("other:optionvalues");

				if (options.Contains(value)) {
					string[] pairs = ax.Vf(options, ",");

					foreach (string pair in pairs) {
						string[] parts = ax.Vf(pair, ":");
						if (parts.Length == 2) {
							if (reverse) {
								if (parts[1].Equals(value)) {
									return parts[0];
								}
							} else {
								if (parts[0].Equals(value)) {
									return parts[1];
								}
							}
						}
					}
				}
			}

			return value;
		}

		/// <summary>
		/// Puts the given text inside a vids array without changes, so any commas between ids must
		/// already be in it.
		/// </summary>
		protected internal string H(string ids) {
			TextBuilder builder = new TextBuilder();
			builder.va("{\r\n" + "  \"" + "vids\": [\r\n");
			builder.va("    " + ids);
			builder.va("\r\n  ]\r\n}");
			return builder.ToString();
		}

		/// <summary>
		/// For DELETE the values come from the criteria builder's filter values, for every other
		/// statement type from the statement's own columns; both paths send each value through I.
		/// </summary>
		protected internal string H() {
			JsonBodyBuilder writer = new JsonBodyBuilder();
			KeyValueTable values;

			if (callStatementType == EvdeFen.Sql.StatementType.DELETE) {
				values = criteriaBuilder.GetFilterValues();
				ItemEnumeration keys = values.q();

				while (keys.vy()) {
					string name = (string)keys.vx();
					EvdeFen.Sql.ColumnInfo column = callTableColumns.I(name);
					I(writer, column, (string)values.C(name));
				}
			} else {
				values = C(callStatement.GetColumns());
				string[] names = ax.Ld(values);

				foreach (string name in names) {
					EvdeFen.Sql.ColumnInfo column = callTableColumns.I(name);
					I(writer, column, (string)values.C(name));
				}
			}

			return writer.ToString();
		}

		protected internal void I(JsonBodyBuilder writer, EvdeFen.Sql.ColumnInfo column, string value) {
			int dataType = column.GetDataType();

			// Read-only columns are never written; values that ax.LZ flags are skipped except in
			// an UPDATE, where they are written as an empty string at /json plus the column's
			// relative path.
			if (!(column.GetIsReadonly() || ax.LZ(value) && !(callStatementType == EvdeFen.Sql.StatementType.UPDATE))) {
				string path = column.GetExtraInfo("other:relativexpath");
				bool aggregate = ax.fM(column.GetExtraInfo("other:isaggregate"), false);
				bool csv = ax.fM(column.GetExtraInfo("other:iscsv"), false);
				string typeName = ((aggregate) || (csv)) ? "aggregate" : DataTypeNames.A(dataType);
				int type = gg.YA(typeName, JsonValueKinds<FO>.m);
				value = V(value, dataType, aggregate, csv);

				if (ax.LZ(value)) {
					value = "";
				}

				writer.q("/json" + path, value, type);
			}
		}

		/// <summary>
		/// Aggregate values and values that ax.LZ flags pass through untouched; csv values are put
		/// inside brackets, type codes 6 and 5 become a long from p, with 5 using the zone
		/// handling, and any other type goes through gg.C.
		/// </summary>
		protected internal string V(string value, int dataType, bool aggregate, bool csv) {
			string result;

			if (aggregate || ax.LZ(value)) {
				result = value;
			} else {
				if (csv) {
					value = "[" + value + "]";
				} else if (dataType == 6) {
					value = p(value, false).ToString();
				} else if (dataType == 5) {
					value = p(value, true).ToString();
				} else {
					value = gg.C(value, dataType, "word");
				}

				result = value;
			}

			return result;
		}

		/// <summary>
		/// Replaces colons and hyphens with underscores; when the first underscore comes after
		/// index 0, it rebuilds the name from the non-empty pieces ax.Vf yields, each with its
		/// first letter upper-cased. A name whose first underscore is at index 0 keeps only the
		/// replacements.
		/// </summary>
		protected internal string J(string name) {
			string result = name.Replace(":", "_");
			result = result.Replace("-", "_");

			if (result.IndexOf("_") > 0) {
				string[] parts = ax.Vf(result, "_");
				result = "";

				for (int i = 0; i < parts.Length; i++) {
					if (!ax.LZ(parts[i])) {
						result = result + parts[i].Substring(0, 1).ToUpper() + parts[i].Substring(1);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Only keys that contain the ’ character go through ax.Ux; any other key is returned
		/// unchanged.
		/// </summary>
		public static string b(string key) {
			string result;

			if (key.Contains("’")) {
				key = ax.Ux(key, "’", "");
			}

			result = key;

			return result;
		}

		/// <summary>
		/// Uses the shared parser in n, creating it on first use. With withZone set, a text longer
		/// than 23 characters whose character at index 23 is + or - is cut to its first 23
		/// characters before n.H parses it.
		/// </summary>
		public static long p(string value, bool withZone) {
			if (n == null) {
				n = new ParsedDateTime();
			}

			if (withZone && value.Length > 23 && (value[23] == '-' || value[23] == '+')) {
				value = JavaStrings.Substring(value, 0, 23);
			}

			ParsedDateTime date = n.H(value, withZone, true);
			return date.jE();
		}

		/// <summary>
		/// The four sync-settings groups are tried in a fixed order: product, deal, contact, then
		/// line item. The first whose property name is not null supplies PropertyName, DataType,
		/// TargetHubspotProperty and SettingType. Each of these, and AppId, is output only when
		/// ax.LZ is false for it, while Enabled and ImportOnInstall are always output.
		/// </summary>
		public void V(HubSpotScriptItem row, HubSpotOperationContext context) {
			RowValues data = (RowValues)row.GetRowValues();
			KeyValueTable columns = (KeyValueTable)row.GetColumns();
			// ToString is called directly on these values, so a null enabled or importoninstall
			// value throws here.
			string enabled = data.X((int)columns.C("enabled")).ToString();
			string importOnInstall = data.X((int)columns.C("importoninstall")).ToString();
			string propertyName = null;
			string dataType = null;
			string targetProperty = null;
			string settingType = null;

			if (data.X((int)columns.C("productsyncsettings_properties_propertyname")) != null) {
				propertyName = data.X((int)columns.C("productsyncsettings_properties_propertyname")).ToString();
				dataType = data.X((int)columns.C("productsyncsettings_properties_datatype")).ToString();
				targetProperty = data.X((int)columns.C("productsyncsettings_properties_targethubspotproperty")).ToString();
				settingType = "PRODUCT";
			} else if (data.X((int)columns.C("dealsyncsettings_properties_propertyname")) != null) {
				propertyName = data.X((int)columns.C("dealsyncsettings_properties_propertyname")).ToString();
				dataType = data.X((int)columns.C("dealsyncsettings_properties_datatype")).ToString();
				targetProperty = data.X((int)columns.C("dealsyncsettings_properties_targethubspotproperty")).ToString();
				settingType = "DEAL";
			} else if (data.X((int)columns.C("contactsyncsettings_properties_propertyname")) != null) {
				propertyName = data.X((int)columns.C("contactsyncsettings_properties_propertyname")).ToString();
				dataType = data.X((int)columns.C("contactsyncsettings_properties_datatype")).ToString();
				targetProperty = data.X((int)columns.C("contactsyncsettings_properties_targethubspotproperty")).ToString();
				settingType = "CONTACT";
			} else if (data.X((int)columns.C("lineitemsyncsettings_properties_propertyname")) != null) {
				propertyName = data.X((int)columns.C("lineitemsyncsettings_properties_propertyname")).ToString();
				dataType = data.X((int)columns.C("lineitemsyncsettings_properties_datatype")).ToString();
				targetProperty = data.X((int)columns.C("lineitemsyncsettings_properties_targethubspotproperty")).ToString();
				settingType = "LINE_ITEM";
			}

			if (!ax.LZ(propertyName)) {
				context.SetOutput("PropertyName", propertyName);
			}

			if (!ax.LZ(dataType)) {
				context.SetOutput("DataType", dataType);
			}

			if (!ax.LZ(targetProperty)) {
				context.SetOutput("TargetHubspotProperty", targetProperty);
			}

			if (!ax.LZ(settingType)) {
				context.SetOutput("SettingType", settingType);
			}

			// For SELECT the app id comes from the criteria builder's filter values, otherwise
			// from the statement's appid column through k.
			string appId = ((callStatementType == EvdeFen.Sql.StatementType.SELECT)) ? (string)criteriaBuilder.GetFilterValues().C("appid") : k("appid");

			if (!ax.LZ(appId)) {
				context.SetOutput("AppId", appId);
			}

			context.SetOutput("Enabled", enabled);
			context.SetOutput("ImportOnInstall", importOnInstall);
			// Every parameter is set before PushItem is called.
			context.PushItem();
		}

		/// <summary>
		/// Static, so every handler shares this one parser.
		/// </summary>
		protected internal static ParsedDateTime n = null;
	}
}
