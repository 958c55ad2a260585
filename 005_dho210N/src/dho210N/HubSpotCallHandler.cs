/*
 * Common base for HubSpot call handlers. vc installs the OAuth setup, the HandlerHttpClient in D,
 * the request builder and a set of JSON paths. vQ loads the table info ciy through gg.D, hands it
 * and the "apikey" connection property to the builder, and copies two extra-info maps into O. L, F
 * and t turn reader rows into JSON inputs sent ten at a time, w rejects statements that touch
 * read-only columns, and the static helpers resolve custom object and property names and convert
 * between strings and key/value or list forms.
 */
using System;
using System.Linq;
using System.Data;


using EvdeFen.Sql;

namespace dho210N {
	internal class HubSpotCallHandler : CallHandlerBase {
	
		public override void vc() {
		 
			ciu = (new string[] {
			"/json/message" 
			,"/json/validationResults/*/message" 
			,"/json/errors/*/category" 
			,"/json/errors/*/message" 
			,"/json/errors/*/context/requiredScopes/*" 
			});

			cja = new HubSpotOAuthSetup();
			D = new HandlerHttpClient();
			ciz = new HubSpotObjectsRequestBuilder();
		}
		
		public override void vQ() {
		base.vQ();
		// ciy has to be loaded here because the builder receives it on the next line and both
		// extra-info maps are read from it.
		ciy = gg.D(ciw, base.p, true);
		((HubSpotObjectsRequestBuilder)ciz).X(ciy);
					((HubSpotObjectsRequestBuilder)ciz).A(B.GetConnectionProperty("apikey"));		O.SetValue("customAssociationNameMaps", ciy.GetExtraInfo("customAssociationNameMaps"));
		O.SetValue("objectTypeSingularMap", ciy.GetExtraInfo("objectTypeSingularMap"));
		
		}
		
		protected internal override void vj() {
		base.vj();
		// The AssociationRowReader factory is registered only when vc created D; a subclass whose
		// vc leaves D null skips it.
		if (D != null)
			D.A(typeof(AssociationRowReader), FKR.iV.Create);
		}
		
		/// <summary>
		/// SELECT, INSERT and DELETE are always accepted; UPDATE is accepted only when ax.UU does
		/// not match the table p against "Associations".
		/// </summary>
		public override bool vU(EvdeFen.Sql.StatementType statementType) {
			return statementType == EvdeFen.Sql.StatementType.SELECT 
					|| statementType == EvdeFen.Sql.StatementType.INSERT 
					|| (statementType == EvdeFen.Sql.StatementType.UPDATE && !ax.UU(base.p, "Associations", true)) 
					|| statementType == EvdeFen.Sql.StatementType.DELETE;
		}

		protected internal virtual void L(JsonBodyBuilder file, gz uploadFileReader, gE destination, int rowNum) {
			for (int i = 0; i < destination.bap.Length; i++) {
				ColumnInfo col = destination.bap[i];
				int loc = uploadFileReader.eh((String)destination.m[i]);
				if (!(loc >= 0 && uploadFileReader.ea(loc))) {
					continue;
				}
				String val = uploadFileReader.eW(loc);
				bool isNullOrEmpty = !uploadFileReader.ea(loc) || ax.LZ(val);
				// Empty values are dropped for every statement type except UPDATE, where they are
				// written as an empty string.
				if (isNullOrEmpty && (base.V.GetStatementType() != EvdeFen.Sql.StatementType.UPDATE)) {
					continue;
				}

				// Key columns sit directly under the input, and others sit under its properties
				// object; for slot 3 and the internal name "email" the path is
				// "/json/inputs[3]/properties/email".
				if (col.GetIsKey()) {
					file.q("/json/inputs[" + rowNum + "]/" + col.GetExtraInfo("other:internalname") , val, JsonValueKinds<FO>.T);
				} else {
					int dt = col.GetDataType();
					if (isNullOrEmpty) { val = "";}
					else if (dt == 6 || dt == 5 || dt == 17) { 
						val = (ParsedDateTime.H(val).jE()) + ""; 
					}
					file.q("/json/inputs[" + rowNum + "]/" + "properties/" + col.GetExtraInfo("other:internalname"), val, JsonValueKinds<FO>.T);
				}

			}
		}

		/// <summary>
		/// Each row fills input slot rowCnt % 10, and t sends the body after every tenth row or
		/// when rowCnt equals fc(); with 23 rows and an fc() of 23, sends follow rows 10, 20 and
		/// 23, and the last batch uses slots 0 to 2.
		/// </summary>
		protected internal void F(gz uploadFileReader, gE destination, JsonBodyBuilder file, Om form) {
			for (int rowCnt = 0; uploadFileReader.fe();) {
				L(file, uploadFileReader, destination, rowCnt % 10);
				if (++rowCnt % 10 == 0 || rowCnt == uploadFileReader.fc()) {
					t(file, form);
				}
			}
		}

		protected internal void t(JsonBodyBuilder file, Om form) {
			W.C(file.ToString());
			try {
				N(D, this.O, form, W);
			} catch (System.Exception th) {
				throw new VC("500", "Batch insert unsuccessful. " + ax.kc(th));
			} finally {
 				// file.w() runs after every send attempt, failed ones included, before F fills the
 				// next batch.
 				file.w();
			}
		}

		/// <summary>
		/// Accepts four shapes of column list: an Fdg walked as a SqlCollection&lt;SqlColumn&gt;, a
		/// KeyValueTable walked as a wQJ, a HubSpotScriptItem, or a ColumnInfo array. It throws one
		/// error naming every read-only column found, and any other shape passes unchecked.
		/// </summary>
		protected internal void w(object columns, TableColumns table) { 

			TextBuilder readonlyColumns = new  TextBuilder();		

			if (columns is Fdg) {

				SqlCollection<SqlColumn> cols = (SqlCollection<SqlColumn>)columns; 
				foreach (SqlColumn col in cols) {
					
					ColumnInfo info = table.I(col.GetColumnName());		
					if (info != null && info.GetIsReadonly()) {
						readonlyColumns.va(col.GetColumnName()).va(", ");
					}
				}
			}
			else if (columns is KeyValueTable) {

				wQJ<string, RequestValue> dataSet = (wQJ<string, RequestValue>)columns;
				ItemEnumeration keys = dataSet.b();
				while (keys.vy()) {
					RequestValue rowVal = dataSet.V((string)keys.vx());
					ColumnInfo info = rowVal.M();
					if (info != null && info.GetIsReadonly()) {
						readonlyColumns.va(info.GetColumnName()).va(", ");
					}
				}

			}
			else if (columns is HubSpotScriptItem) {

				HubSpotScriptItem vals = (HubSpotScriptItem)columns;

				string[] arra = (string[])vals.ListNames();
				foreach(string c1 in arra) { 
	
					ColumnInfo info = table.I(c1);		
					if (info != null && info.GetIsReadonly()) {
						readonlyColumns.va(info.GetColumnName()).va(", ");
					}
				}

			}
			else if (columns is ColumnInfo[]) {

				ColumnInfo[] arr = (ColumnInfo[])columns;

				foreach(ColumnInfo c1 in arr) { 
					if (c1 != null && c1.GetIsReadonly()) {
						readonlyColumns.va(c1.GetColumnName()).va(", ");
					}
				}

			}

			if (readonlyColumns.t() > 0) {
				// Cuts the trailing ", " so that "a, b, " becomes "a, b" in the message.
				readonlyColumns.t(readonlyColumns.t() - 2, readonlyColumns.t());
				throw ErrorFactory.Y("500", "The following columns are read-only in {0} table: {1}.", new string[] { base.p, readonlyColumns.ToString() });
			}

		}

		/// <summary>
		/// With outputPattern set, the name only gets "__c" appended, after the optional ax.Lg
		/// step. Otherwise ":" and "-" become "_", and when an underscore sits past the first
		/// character, the parts from ax.Vf are joined with capitalised first letters:
		/// "my-field:name" becomes "MyFieldName", while "abc" and "_abc" stay unchanged.
		/// </summary>
		public static string g(string name, bool inputPattern, bool outputPattern) {
			if (inputPattern) {
				name = ax.Lg(name);
			}
			if (outputPattern) {
				return name + "__c";
			}
			string n = name.Replace(":", "_");
			n = n.Replace("-", "_");
			if (n.IndexOf("_") > 0) {
				string[] ns = ax.Vf(n, "_");
				n = "";

				for (int i = 0; i < ns.Length; i++) {
					if (ax.LZ(ns[i])) {
						continue;
					}
					n += ns[i].Substring(0, 1).ToUpper() + ns[i].Substring(1);

				}
			}

			return n;
		}

		/// <summary>
		/// Uses FullyQualifiedName or ObjectFullyQualifiedName, combined by ax.fJ, first; failing
		/// both, TableName is resolved through gg.D to its InternalTableName, and with none of the
		/// three inputs it throws.
		/// </summary>
		public static string t(HubSpotOperationContext context) {
			string name = "";
									
			if (!ax.LZ(context.GetInput("FullyQualifiedName")) || !ax.LZ(context.GetInput("ObjectFullyQualifiedName"))) {
				name = ax.fJ(context.GetInput("FullyQualifiedName"), context.GetInput("ObjectFullyQualifiedName"));
			} else if(!ax.LZ(context.GetInput("TableName"))) {
				String table = context.GetInput("TableName");
				name = ax.fJ(gg.D(context, table, false).GetExtraInfo("InternalTableName"), table);
			} else {
				throw new VC("500", "At least the FullyQualifiedName or TableName attributes are required when updating/deleting a Custom Object.");				
			}
			return name;
		}

		/// <summary>
		/// PropertyName is used as given. Otherwise the connection's tables are searched for one
		/// whose InternalTableName matches internalParentTableName, and ColumnName is mapped to
		/// that column's other:internalname; if no table matches, an empty tableName reaches gg.p.
		/// </summary>
		public static string F(HubSpotOperationContext context, string internalParentTableName) {
			String internalPropName = "";
			
			if (!ax.LZ(context.GetInput("PropertyName"))) {
				internalPropName = context.GetInput("PropertyName");
			}
			else if (!ax.LZ(context.GetInput("ColumnName"))) {
			
				String tableName = "";
			
				EvdeFen.Sql.TableInfo[] tables = ((CC)context.GetObject("connection")).D((string)null, (string)null, (string)null, false).L();			
				for(int i = 0; i < tables.Length; i++) {
					EvdeFen.Sql.TableInfo table = tables[i];
					if (ax.fc(table.GetExtraInfo("InternalTableName"), internalParentTableName)) {
						tableName = table.GetTableName();
						break;
					}
				}
				
				internalPropName = gg.p(context, tableName).I(context.GetInput("ColumnName")).GetExtraInfo("other:internalname");
			} else {
				throw new VC("500", "At least the (ObjectFullyQualifiedName or TableName) and (PropertyName or ColumnName) attributes are required when updating/deleting a custom property from an Object.");
			}
			
			return internalPropName;
		}
		
		/// <summary>
		/// Only PropertyType and PropertyFieldType are checked, against HubSpotV3Urls.P and
		/// HubSpotV3Urls.d; any other attribute passes.
		/// </summary>
		public static void r(string attributeName, HubSpotScriptItem values, int rowNum) {
			if (ax.fc(attributeName, "PropertyType")) {
				if (!ax.fx(HubSpotV3Urls.P, values.GetValueAt(attributeName, rowNum))) {
					throw ErrorFactory.Y("500", "Please specify one of the supported types: [{0}] for the attribute {1}", new string[] { ax.VI(", ", HubSpotV3Urls.P), attributeName });
				}
			} else if (ax.fc(attributeName, "PropertyFieldType")) {
				if (!ax.fx(HubSpotV3Urls.d, values.GetValueAt(attributeName, rowNum))) {
					throw ErrorFactory.Y("500", "Please specify one of the supported types: [{0}] for the attribute {1}", new string[] { ax.VI(", ", HubSpotV3Urls.d), attributeName });
				}
			}
		}
		
		/// <summary>
		/// Serialises the table as name:value pairs joined by commas, so a=1 and b=2 give
		/// "a:1,b:2"; M parses this form back.
		/// </summary>
		public static String V(KeyValueTable rowValue) {
			TextBuilder vals = new TextBuilder();
			String[] keys = ax.Ld(rowValue);

			for (int i = 0; i < keys.Length; i++) {
				String fieldName = keys[i];
				String fieldValue = (String)rowValue.C(fieldName);
				
				vals.va(vals.t() == 0 ? "" : ",");
				vals.va(fieldName + ":" + fieldValue);
			}
			
			return vals.ToString();
		}
		
		public static String p(JavaStyleList<String[]> rowValue) {
			TextBuilder vals = new TextBuilder();

			for (int i = 0; i < rowValue.Size(); i++) {
				String[] fieldName = rowValue.Get(i);
				
				vals.va(vals.t() == 0 ? "" : ":");
				TextBuilder vals2 = new TextBuilder();
				foreach (string string1 in fieldName) {
					vals2.va(vals2.t() == 0 ? "" : ",");
					vals2.va(string1);
				}
				vals.va(vals2);
			}
			
			return vals.ToString();
		}
		
		
		public static KeyValueTable M(String v) {
			
				KeyValueTable result = new KeyValueTable();
				if (ax.LZ(v)) {
					return result;
				}
				String[] fields = ax.Vf(v, ",");	
				foreach (string string1 in fields) {
					String[] fieldNameValue = ax.Vf(string1, ":");
					result.E(fieldNameValue[0], fieldNameValue[1]);
				}
				
				return result;
		}
			
		public static JavaStyleList<String[]> I(String v) {
			
			JavaStyleList<String[]> result = new JavaStyleList<String[]>();
			if (ax.LZ(v)) {
				return result;
			}
			String[] fields = ax.Vf(v, ":");
			foreach (string string1 in fields) {
				result.Add(ax.Vf(string1, ","));
			}

			return result;
		}
		 
		
	}
}
