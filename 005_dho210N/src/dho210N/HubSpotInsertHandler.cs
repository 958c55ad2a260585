/*
 * Runs an insert against one of the supported tables. ez chooses an endpoint kind, a request body,
 * a URL and an HTTP verb by matching callTable, and it maps table columns to reply keys. It then
 * sends one request and turns the collected reply items into output rows. fv adds each reply item
 * to base.m, which ez walks after SendRequest returns. EcommerceSettings is the one table whose
 * body comes from BuildSettingsBody. That method reads either the rows of an INSERT ... SELECT,
 * storing them in selectRows, or the literal column values of the statement. Once set, selectRows
 * changes how fv marks reply items and adds a gg.O step before the output rows are built.
 */
using dho210N;
using System;
using EvdeFen.Sql;

namespace dho210N {
	internal class HubSpotInsertHandler : HubSpotRequestHandler, IO, Om {
		//key: sql column name, value: column info for that name
		private wQJ<string, EvdeFen.Sql.ColumnInfo> columns = new wQJ<string, EvdeFen.Sql.ColumnInfo>();

		/// <summary>
		/// Set only by BuildSettingsBody when the insert has a SELECT; once it is non-null, fv
		/// marks reply items with Success and AffectedRows, and ez passes it to gg.O.
		/// </summary>
		private bF selectRows;

		public void ez(HubSpotOperationContext io) {
			// LoadCall, SetCredentials and PrepareCriteria run first because the branches below
			// read callTable, callStatement and inputs through k.
			base.LoadCall(io);

			SetCredentials();

			PrepareCriteria();

			HubSpotAddresses.Kind hubspotQueryContext;
			String header = "";
			// POST is the default verb; only the branches that assign t change it, for example to
			// PUT for ContactPropertyGroups, DealAssociations, CRMAssociations and
			// EcommerceSettings.
			t = "POST";

			String p0;
			String p1;
			String p2;
			String p3;
			// Exactly one branch runs per call, and each sets hubspotQueryContext and o; the final
			// else throws for any table not listed.
			if (JavaStrings.EqualsIgnoreCase(callTable, "Contacts")) {
				hubspotQueryContext = HubSpotAddresses.Kind.Contacts;
				header = this.p(callTable, "property", "value");
				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "Companies") || JavaStrings.EqualsIgnoreCase(callTable, "Deals")) {
				if(JavaStrings.EqualsIgnoreCase(callTable, "Companies")) {
					hubspotQueryContext = HubSpotAddresses.Kind.Companies;
				}
				else{
					hubspotQueryContext = HubSpotAddresses.Kind.Deals;
				}
				header = this.p(callTable, "name", "value");
				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "ContactsInList")){
				hubspotQueryContext = HubSpotAddresses.Kind.ContactListContacts;
				// The base address for this kind is used as a format string: ListId fills it, and
				// the body comes from H with the VID value.
				header = this.H(ax.pI(k("VID"), "VID is required for this operation!"));
				o = String.Format(HubSpotAddresses.BaseAddress(hubspotQueryContext), ax.pI(k("ListId"), "ListId is required for this operation!"));
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "ContactLists")) {
				hubspotQueryContext = HubSpotAddresses.Kind.ContactLists;
				header = this.H();

				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "CompanyProperties")) {
				p0 = k("Name");

				if (ax.LZ(p0)){
					throw HubSpotErrors.D("500", "Please specify a value for {0}.", new object[] {"Name" });
				}

				this.ValidatePropertyName(p0);

				hubspotQueryContext = HubSpotAddresses.Kind.CompanyProperties;
				header = this.H();

				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "CompanyPropertyGroups")) {
				p0 = k("Name");

				if (ax.LZ(p0)){
					throw HubSpotErrors.D("500", "Please specify a value for {0}.", new object[] {"Name" });
				}

				hubspotQueryContext = HubSpotAddresses.Kind.CompanyPropertyGroups;
				header = this.H();

				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "ContactProperties")) {
				p0 = k("Name");

				if (ax.LZ(p0)){
					throw HubSpotErrors.D("500", "Please specify a value for {0}.", new object[] {"Name" });
				}

				this.ValidatePropertyName(p0);

				hubspotQueryContext = HubSpotAddresses.Kind.ContactProperties;
				header = this.H();
				t = "POST";

				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "ContactPropertyGroups")) {
				p0 = k("Name");

				if (ax.LZ(p0)){
					throw HubSpotErrors.D("500", "Please specify a value for {0}.", new object[] {"Name" });
				}

				this.ValidatePropertyName(p0);

				hubspotQueryContext = HubSpotAddresses.Kind.ContactPropertyGroups;
				header = this.H();
				t = "PUT";

				// Here the property group name is added to the URL path through ax.dQ, and the
				// request is sent as PUT.
				o = HubSpotAddresses.BaseAddress(hubspotQueryContext) + "/" + ax.dQ(p0);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "DealAssociations")) {
				p0 = ax.pI(k("DealId"), "DealId should be specified for this operation!");
				p1 = ax.pI(k("AssociatedId"), "AssociatedId should be specified for this operation!");
				p2 = ax.pI(k("AssociationType"), "AssociationType should be specified for this operation!");

				hubspotQueryContext = HubSpotAddresses.Kind.DealAssociations;
				t = "PUT";

				// DealId and the upper-cased AssociationType fill the URL template; no body is
				// built, so postdata stays "", and AssociatedId travels as the parameter named id.
				o = String.Format(HubSpotAddresses.BaseAddress(hubspotQueryContext), p0, p2.ToUpper());

				T.SetValue("paramnames#", "id");
				T.SetValue("paramvalues#", p1);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "DealProperties")) {
				p0 = k("Name");
				if (ax.LZ(p0)){
					throw HubSpotErrors.D("500", "Please specify a value for {0}.", new object[] {"Name" });
				}

				this.ValidatePropertyName(p0);

				hubspotQueryContext = HubSpotAddresses.Kind.DealProperties;
				header = this.H();

				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "DealPropertyGroups")) {
				p0 = k("Name");

				if (ax.LZ(p0)){
					throw HubSpotErrors.D("500", "Please specify a value for {0}.", new object[] {"Name" });
				}

				this.ValidatePropertyName(p0);

				hubspotQueryContext = HubSpotAddresses.Kind.DealPropertyGroups;
				header = this.H();

				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "Engagements")) {
				ax.pI("Type", "Type should be specified for this operation!");

				hubspotQueryContext = HubSpotAddresses.Kind.Engagement;
				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
				header = this.H();
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "Forms")) {
				hubspotQueryContext = HubSpotAddresses.Kind.Forms;
				header = this.H();

				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "Settings")) {
				hubspotQueryContext = HubSpotAddresses.Kind.SettingsCreate;
				p0 = k("Name");

				if (ax.LZ(p0)) {
					throw HubSpotErrors.D("500", "A Name must be specified in order to insert a new setting.", new object[0]);
				}

				// The name is added to the query string as given, while the optional value passes
				// through ax.dQ, so the URL ends in "?name=X&" or "?name=X&value=Y&".
				o = HubSpotAddresses.BaseAddress(hubspotQueryContext) + "?name=" + p0 + "&";

				p1 = k("value");

				if (!ax.LZ(p1)){
					o = o + "value=" + ax.dQ(p1) + "&";
				}
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "SocialMediaMessages")) {
				ax.pI("ContentBody", "ContentBody should be specified for this operation!");
				ax.pI("ChannelGuid", "ChannelGuid should be specified for this operation!");
				hubspotQueryContext = HubSpotAddresses.Kind.SocialMediaMessage;
				header = this.H();

				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "Workflows")) {
				hubspotQueryContext = HubSpotAddresses.Kind.Workflow;
				header = this.H();

				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "Products")) {
				hubspotQueryContext = HubSpotAddresses.Kind.Product;
				// Products and LineItems use the same property-list body as Companies and Deals,
				// but with an extra false argument.
				header = this.p(callTable, "name", "value", false);

				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "LineItems")) {
				hubspotQueryContext = HubSpotAddresses.Kind.LineItem;
				header = this.p(callTable, "name", "value", false);

				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "CRMAssociations")) {
				p0 = ax.pI(k("FromObjectId"), "FromObjectId is required for this operation!");
				p1 = ax.pI(k("ToObjectId"), "ToObjectId is required for this operation!");
				p2 = ax.pI(k("Category"), "Category is required for this operation!");
				p3 = ax.pI(k("DefinitionId"), "DefinitionId is required for this operation!");

				hubspotQueryContext = HubSpotAddresses.Kind.CRMAssociation;
				t = "PUT";
				header = this.H();

				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "EcommerceSettings")) {
				hubspotQueryContext = HubSpotAddresses.Kind.EcommerceSettings;
				t = "PUT";
				String settingsPath = HubSpotAddresses.RowsPath(hubspotQueryContext);
				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
				// Four sub-repeat paths, at slots 0 to 3, point to the property arrays of the
				// product, line item, deal and contact sync settings under the rows path.
				T.SetValueAt("subrepeatpath", settingsPath + "/productSyncSettings/properties", 0);
				T.SetValueAt("subrepeatpath", settingsPath + "/lineItemSyncSettings/properties", 1);
				T.SetValueAt("subrepeatpath", settingsPath + "/dealSyncSettings/properties", 2);
				T.SetValueAt("subrepeatpath", settingsPath + "/contactSyncSettings/properties", 3);
				header = this.BuildSettingsBody();
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "MarketingEmails")) {
				hubspotQueryContext = HubSpotAddresses.Kind.MarketingEmail;
				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
				header = this.H();
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "Tickets")) {
				hubspotQueryContext = HubSpotAddresses.Kind.Tickets;
				header = this.p(callTable, "name", "value");
				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "TicketProperties")) {
				p0 = k("Name");

				if (ax.LZ(p0)){
					throw HubSpotErrors.D("500", "Please specify a value for {0}.", new object[] {"Name" });
				}

				this.ValidatePropertyName(p0);

				hubspotQueryContext = HubSpotAddresses.Kind.TicketProperties;
				header = this.H();
				t = "POST";
				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else if (JavaStrings.EqualsIgnoreCase(callTable, "TicketPropertyGroups")) {
				p0 = k("Name");

				if (ax.LZ(p0)){
					throw HubSpotErrors.D("500", "Please specify a value for {0}.", new object[] {"Name" });
				}

				this.ValidatePropertyName(p0);

				hubspotQueryContext = HubSpotAddresses.Kind.TicketPropertyGroups;
				header = this.H();
				t = "POST";
				o = HubSpotAddresses.BaseAddress(hubspotQueryContext);
			}

			else {
				// Unsupported tables fail here before any request is built, with Insert and the
				// table name filled into the message.
				throw HubSpotErrors.D("Error", "{0} operation is not supported for table {1}", new string[] {"Insert", callTable});
			}

			// fr is the rows path for the chosen kind; aggregate columns prefix their relative
			// xpaths with it, and it is also sent as the repeat element.
			string fr = HubSpotAddresses.RowsPath(hubspotQueryContext);
			ColumnInfo[] rows = gg.w(io,callTable);
			for (int ndx=0; ndx < rows.Length; ndx++) {

				string xp = rows[ndx].GetExtraInfo("other:relativexpath");
				if (!ax.LZ(xp)) {
					
					// Aggregate columns are registered by column name and sent as
					// aggregatexpaths#/aggregatenames# pairs, so the reply item carries them under
					// that name.
					if (ax.fM(rows[ndx].GetExtraInfo("other:isaggregate"), false)) {
						T.SetValue("aggregatexpaths#", fr + rows[ndx].GetExtraInfo("other:relativexpath"));
						T.SetValue("aggregatenames#", rows[ndx].GetColumnName());
						columns.V(rows[ndx].GetColumnName(), rows[ndx]);
					} else {
						// Other columns are keyed by their relative xpath with "/" turned into "_"
						// and the first character dropped; for example, "/properties/email"
						// becomes "properties_email".
						columns.V(rows[ndx].GetExtraInfo("other:relativexpath").Replace('/','_').Substring(1), rows[ndx]);
					}
					
				}
			}
            
			T.SetValue("postdata", header);
			T.SetValue("url", o);
            T.SetValue("requesttype", t);

			T.SetValue("repeatelement", fr);
			HubSpotPlainRequestOperation sbStrs;
			sbStrs = new HubSpotPlainRequestOperation();
			io.SendRequest(sbStrs, T, this);

			// Reply items were gathered in base.m by fv during SendRequest; when base.m.J() is
			// above zero, each item becomes one output row.
			if (base.m.J() > 0) {
				if (selectRows != null){
					// For INSERT ... SELECT, the source rows and the reply items are passed
					// together to gg.O before any output is written.
					gg.O(null, selectRows, base.m);
				}
				CallResults.M(v, base.m.J());
				
				foreach(HubSpotScriptItem p in base.m) {				
					v.GetOutputItem().ClearValues("*");
					ItemEnumeration keys = columns.b();
					while (keys.vy()) {
						string key = (string)keys.vx();
						ColumnInfo colInfo = columns.V(key);
						// Output names are the lower-cased column names, passed through ax.dk,
						// while reply values are looked up by the mapping key built above.
						string colName = colInfo.GetColumnName().ToLower();
						String val = p.GetValue(key);
						if (!ax.LZ(p.GetValue(key))) {
							// Values of Timestamp or DatetimeOffset columns that pass the ax.LZ
							// test are converted through w before output; all other values are
							// written as they are.
							if (colInfo.GetDataType() == (int)DataType.Timestamp || colInfo.GetDataType() == (int)DataType.DatetimeOffset) {
								val = w(p.GetValue(key));
							}
						}

						v.SetOutput(ax.dk(colName),val);
					}

					// EcommerceSettings rows are handed to V together with v instead of being
					// pushed here.
					if(JavaStrings.EqualsIgnoreCase(callTable, "EcommerceSettings")){
						V(p, v);
					} else {
						v.PushItem();
					}
				}
			} else {
				// With no reply items and a 204 status, one row holding @affectedrows 1 is pushed
				// first.
				if (sbStrs.L()==204){//if empty response
					v.GetOutputItem().SetValue("@affectedrows","1");
					v.PushItem();
					ItemEnumeration keys = columns.b();
					while (keys.vy()) {
						
						// A second row is then pushed, holding each mapped key whose request value
						// in T passes the ax.LZ test, written under the key itself.
						String colName = (string)keys.vx();
						string val = T.GetValue(colName);
						if (!ax.LZ(val)) {
							
							v.SetOutput(colName, val);
						}
					}
					v.PushItem();
					
				}
			}
		}

		/// <summary>
		/// Builds the EcommerceSettings body. Every source row is sorted into one of four property
		/// arrays by its SettingType value. Enabled and ImportOnInstall set the two top-level
		/// flags, so the last row that has them decides their value. Every other column is written
		/// at "json/" plus that column's xpath.
		/// </summary>
		private string BuildSettingsBody(){
			TextBuilder settingsBody = new TextBuilder();
			JsonBodyBuilder settingsBodyJson = new JsonBodyBuilder();

			bool emIOI = false;

			bool oiIOI = false;

			TextBuilder productSettings = new TextBuilder("\"productSyncSettings\": {\"properties\": [");
			TextBuilder dealSettings = new TextBuilder("\"dealSyncSettings\": {\"properties\": [");
			TextBuilder lineItemSettings = new TextBuilder("\"lineItemSyncSettings\": {\"properties\": [");
			TextBuilder contactSettings = new TextBuilder("\"contactSyncSettings\": {\"properties\": [");

			string objectType = null;
			gz neededColumns;
			// An INSERT with a SELECT reads its rows from this.a.ev(); otherwise the literal
			// values in callStatement give a single settings row.
			if(!(this.L.GetInsert().GetSelect()==null)) {
				selectRows = this.a.ev();
				try {
					// A failure while opening the table rows is rethrown as VC, with ax.kc applied
					// to the exception.
					neededColumns = selectRows.J(new SqlTable(callTable));
				} catch (System.Exception e) {
					throw new VC("",ax.kc(e));
				}
				// cursor.bap, indexed by the column's position in neededColumns, supplies the
				// target column name for each selected value, so values match by position and not
				// by the select-list name.
				gE cursor = new gE(neededColumns, this.L.GetInsert().GetSelect().GetColumns(),this.L.GetInsert().GetColumns(),this.L.GetInsert().GetTable(),this.a);
				while (neededColumns.fe()) {
					objectType = null;
					string[] colNames = ax.ko(neededColumns.ff());
					foreach (string colName in colNames) {
						string columnValue = neededColumns.eW(neededColumns.eh(colName));
						string actualName = cursor.bap[neededColumns.eh(colName)].GetColumnName();
						// SettingType picks the array and is not written to the JSON; continue
						// skips the JSON write for it.
						if (ax.fc(actualName, "SettingType")) {
							objectType = columnValue;
							continue;
						}
						else if (ax.fc(actualName, "Enabled")) {
							emIOI = ax.fM(columnValue, false);
						}
						else if (ax.fc(actualName, "ImportOnInstall")) {
							oiIOI = ax.fM(columnValue, false);
						}
						else {
							settingsBodyJson.q("json/" + this.GetXPath(actualName), columnValue, JsonValueKinds<FO>.T);
						}
					}

					// A row whose SettingType matches none of PRODUCT, DEAL, LINE_ITEM or CONTACT
					// is added to no array.
					if (ax.fc(objectType, "PRODUCT")){
						productSettings.va(settingsBodyJson.ToString()).va(",");
					} else if (ax.fc(objectType, "DEAL")) {
						dealSettings.va(settingsBodyJson.ToString()).va(",");
					} else if (ax.fc(objectType, "LINE_ITEM")) {
						lineItemSettings.va(settingsBodyJson.ToString()).va(",");
					} else if (ax.fc(objectType, "CONTACT")){
						contactSettings.va(settingsBodyJson.ToString()).va(",");
					}

				}
			}
			else {
				// objectType starts as "" here, so a statement with no SettingType column adds its
				// JSON to no array.
				objectType = "";
				foreach (SqlColumn col in callStatement.GetColumns()) {
					string colValue = (string)col.GetValueExpr().Evaluate().GetOriginalValue();
					string colName = col.GetColumnName();
					if (ax.fc(colName, "SettingType")) {
							objectType = colValue;
							continue;
					}
					else if (ax.fc(colName, "Enabled")) {
							emIOI = ax.fM(colValue, false);
					}
					else if (ax.fc(colName, "ImportOnInstall")) {
							oiIOI = ax.fM(colValue, false);
					}
					else {
						settingsBodyJson.q("json/" + this.GetXPath(colName), colValue, JsonValueKinds<FO>.T);
					}
				}

				if (ax.fc(objectType, "PRODUCT")){
					productSettings.va(settingsBodyJson.ToString()).va(",");
				} else if (ax.fc(objectType, "DEAL")) {
					dealSettings.va(settingsBodyJson.ToString()).va(",");
				} else if (ax.fc(objectType, "LINE_ITEM")) {
					lineItemSettings.va(settingsBodyJson.ToString()).va(",");
				} else if (ax.fc(objectType, "CONTACT")){
					contactSettings.va(settingsBodyJson.ToString()).va(",");
				}
			}

			// Each array closes like this: the character at the position M reports is replaced
			// with "]}", or "]}" is appended when M gives -1, which turns an empty "[" into "[]}".
			int order = productSettings.M(",");
			if(order != -1) {
				productSettings.L(order, order+1, "]}");
			} else {
				productSettings.va("]}");
			}
			order = dealSettings.M(",");
			if(order != -1) {
				dealSettings.L(order, order+1, "]}");
			} else {
				dealSettings.va("]}");
			}
			order = lineItemSettings.M(",");
			if(order != -1) {
				lineItemSettings.L(order, order+1, "]}");
			} else {
				lineItemSettings.va("]}");
			}
			order = contactSettings.M(",");
			if(order != -1) {
				contactSettings.L(order, order+1, "]}");
			} else {
				contactSettings.va("]}");
			}

			// Final shape: {"enabled":…,"importOnInstall":…,"productSyncSettings": {"properties":
			// [...]}, ...}, with the four sections always present in product, deal, line item,
			// contact order.
			settingsBody.va("{")
				.va("\"enabled\":").va(ax.Le(ax.LX(emIOI)))
				.va(",\"importOnInstall\":").va(ax.Le(ax.LX(oiIOI)))
				.va(",")
				.va(productSettings)
				.va(",")
				.va(dealSettings)
				.va(",")
				.va(lineItemSettings)
				.va(",")
				.va(contactSettings)
				.va("}");

			return settingsBody.ToString();
		}

		/// <summary>
		/// Looks up the column metadata for callTable and returns its other:xpath entry through
		/// ax.fJ, with "" as the second argument.
		/// </summary>
		private string GetXPath(string colName){
			TableColumns cols = gg.p(v,callTable);
			ColumnInfo column = cols.I(colName);
			return ax.fJ(column.GetExtraInfo("other:xpath"),"");
		}
		/// <summary>
		/// Returns an empty string.
		/// </summary>
		public string fl()	{
				const string ColumnsSql = "";

			return ColumnsSql;
		}

		//HELPERS----------------
		private void ValidatePropertyName(string name){
			// A leading underscore sets this flag, and the flag makes every character fail, so
			// such names are always rejected.
			bool firstcharunderscore = (name[0] == '_');
			for(int i = 0; i < name.Length; i++){
				char current = name[i];
				// The first character must be a lowercase letter, and later ones may be lowercase
				// letters, digits or "_". So "deal_size2" passes, while "2deal", "Deal" and "_x"
				// throw; an empty name fails at name[0] with an index exception.
				bool condition = (((i != 0 || (current >= 'a' && current <= 'z')) && ((current >= 'a' && current <= 'z') || 
				(current >= '0' && current <= '9'))) || current == '_')
				&& !(firstcharunderscore);

				if (!condition) {
					throw new Us("The property Name must begin with a lowercase character and can only contain lowercase characters and digits in the name.");
				}
			}
		}
		public void fv(HubSpotScriptItem m) {
			if (this.selectRows != null){
				// For INSERT ... SELECT, each reply item is marked as one successful affected row
				// before ez reads it from base.m.
				m.SetValue("Success", "true");
				m.SetValue("AffectedRows", "1");
			}
			base.m.Add(m);
		}
	}
}
