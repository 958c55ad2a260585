/*
 * Builds column metadata for the HubSpot table named by the "tablename" input: Contacts,
 * ContactsInList, Companies, Tickets or Deals. ez first pushes the table's fixed columns from
 * parallel static arrays and records their lowercased names. It then sets the table's address on
 * the request settings and sends a request, and HubSpot calls fv once per property row; fv turns
 * each row into a CustomProperty with a unique name, a mapped type, a select name and an XPath. ez
 * sorts those properties by name and pushes one column for each property that passes the table's
 * filter file, then ends with an ExtraUrlParameters column. Sizes from the ColumnSizes connection
 * property apply to matching columns, and the collected names and properties are cleared when ez
 * returns.
 */
using System;

namespace dho210N
{
	internal class FzH : HubSpotRequestHandler, IO, Om
	{
		/// <summary>
		/// Parallel arrays filled by the static constructor: index i of every array for one table
		/// describes the same fixed column, so each table's arrays must keep the same length and
		/// order.
		/// </summary>
		private static string[] ContactColumnNames;
		private static string[] ContactColumnTypes;
		private static string[] ContactColumnAggregates;
		private static string[] ContactColumnXPaths;
		private static string[] ContactColumnAlternativeXPaths;

		private static string[] DealColumnNames;
		private static string[] DealColumnTypes;
		private static string[] DealColumnXPaths;
		private static string[] DealColumnAggregates;

		private static string[] CompanyColumnNames;
		private static string[] CompanyColumnTypes;
		private static string[] CompanyColumnXPaths;

		private static string[] TicketColumnNames;
		private static string[] TicketColumnTypes;
		private static string[] TicketColumnXPaths;
		private static string[] TicketColumnAggregates;

		public void ez(HubSpotOperationContext schema)
		{
			LoadCall(schema);
			SetCredentials();

			// Each file holds a comma-separated list of property names; an empty file name yields
			// an empty filter, which keeps every custom property.
			string contactPropertiesFile = base.a.GetConnectionProperty("ContactPropertiesFile");
			string ticketPropertiesFile = base.a.GetConnectionProperty("TicketPropertiesFile");
			string dealPropertiesFile = base.a.GetConnectionProperty("DealPropertiesFile");
			string companyPropertiesFile = base.a.GetConnectionProperty("CompanyPropertiesFile");

			ObjectList<string> contactFilter = ReadPropertyFilter(contactPropertiesFile);
			ObjectList<string> dealFilter = ReadPropertyFilter(dealPropertiesFile);
			ObjectList<string> companyFilter = ReadPropertyFilter(companyPropertiesFile);
			ObjectList<string> ticketFilter = ReadPropertyFilter(ticketPropertiesFile);

			// These flags must be read before SendRequest, because fv consults them for every
			// property row it receives.
			useSimpleNames = base.a.xR("UseSimpleNames", false);
			useDisplayNames = base.a.xR("UseDisplayNames", false);

			wQJ<string, string> columnSizes = new wQJ<string, string>();
			// ColumnSizes keys are normalized through ax.Le, the same call ApplyColumnSize uses to
			// build its table-qualified key, so the stored keys and the lookups line up.
			bool noColumnSizes = ax.LZ(base.a.GetConnectionProperty("ColumnSizes"));
			if (!noColumnSizes)
			{
				string[] sizeEntries = ax.Vp(base.a.GetConnectionProperty("ColumnSizes"), true);
				for (int index = 0; index < sizeEntries.Length; index++)
				{
					String sizeEntry = sizeEntries[index];
					string[] pair = ax.UH(sizeEntry, true, "=");
					// An entry whose split does not give exactly two parts is skipped without an
					// error.
					if (pair.Length == 2)
					{
						columnSizes.V(ax.Le(pair[0]), pair[1]);
					}
				}
			}

			// ApplyColumnSize also reads callTable, so it must be set before the first AddColumn
			// call; a table name that matches no branch pushes no columns.
			callTable = schema.GetInput("tablename");
			if (JavaStrings.EqualsIgnoreCase(callTable, "Contacts") || JavaStrings.EqualsIgnoreCase(callTable, "ContactsInList"))
			{
				for (int index = 0; index < ContactColumnNames.Length; index++)
				{
					bool isKey = false;
					bool isReadOnly = true;
					// VID is the key in both contact tables but writable only in ContactsInList;
					// ListId becomes a writable key only in ContactsInList and is otherwise a
					// read-only plain column.
					if (ContactColumnNames[index].Equals("VID"))
					{
						isKey = true;
						if (JavaStrings.EqualsIgnoreCase(callTable, "ContactsInList"))
						{
							isReadOnly = false;
						}
					}
					else if (JavaStrings.EqualsIgnoreCase(callTable, "ContactsInList") && ContactColumnNames[index].Equals("ListId"))
					{
						isKey = true;
						isReadOnly = false;
					}
					else
					{
						schema.SetOutput("other:isaggregate", "false");
					}
					// Fixed names are recorded lowercased so a custom property with a clashing
					// name is renamed in MakeUniqueName; for example, a property named vid meets
					// the recorded 1 and becomes vid2.
					usedColumnNames.V(ContactColumnNames[index].ToLower(), 1);
					AddColumn(schema, ContactColumnNames[index], ContactColumnTypes[index], System.Convert.ToString(isReadOnly), System.Convert.ToString(isKey), "", ContactColumnAggregates[index], ContactColumnXPaths[index], "", columnSizes, ContactColumnAlternativeXPaths[index]);
				}
				if (JavaStrings.EqualsIgnoreCase(callTable, "ContactsInList"))
				{
					// AddedAt exists only for ContactsInList; it is read-only, is not a key, and
					// is pushed after the fixed columns but before any custom property.
					AddColumn(schema, "AddedAt", "datetime", "true", "false", "", "false", "/addedat", "", columnSizes);
				}
				o = HubSpotAddresses.BaseAddress(HubSpotAddresses.Kind.Contact);
				string repeatElement = HubSpotAddresses.RowsPath(HubSpotAddresses.Kind.Contact);
				base.T.SetValue("url", o);
				base.T.SetValue("repeatelement", repeatElement);
				base.T.SetValue("pushsingleattrvalue", "false");
				// SendRequest pulls property definitions from the service URL and calls fv once per row,
				// filling customProperties, so the sort and loop below must follow it.
				schema.SendRequest(new HubSpotPlainRequestOperation(), base.T, this);
				// The sort has to run after SendRequest has filled customProperties; it orders
				// custom columns by name, ignoring case, so they follow the fixed columns
				// alphabetically.
				customProperties.Sort(new PropertyComparer());
				for (int index = 0; index < customProperties.J(); index++)
				{
					CustomProperty property = customProperties.t(index);
					// Custom contact properties are writable through Contacts but read-only
					// through ContactsInList.
					string readOnly = JavaStrings.EqualsIgnoreCase(callTable, "Contacts") ? "false" : "true";
					// A property is kept when the filter is empty or when the filter contains its
					// SelectName.
					if (!(contactFilter.J() != 0 && !contactFilter.Contains(((Object) property.SelectName))))
					{
						AddPropertyColumn(schema, property.Name, property.DataType, readOnly, property.SelectName, property.RelativeXPath, property.Description, columnSizes, property.Options);
					}
				}
				// ExtraUrlParameters is always the last column, pushed after every custom
				// property.
				AddExtraUrlParametersColumn(v);
			}
			else if (JavaStrings.EqualsIgnoreCase(callTable, "Companies"))
			{
				// Column 0 (CompanyId) is the key; all fixed company columns are read-only and
				// none are aggregates.
				for (int index = 0; index < CompanyColumnNames.Length; index++)
				{
					bool isKey = false;
					if ((index == 0))
					{
						isKey = true;
					}
					usedColumnNames.V(CompanyColumnNames[index].ToLower(), 1);
					AddColumn(schema, CompanyColumnNames[index], CompanyColumnTypes[index], "true", System.Convert.ToString(isKey), "", "false", CompanyColumnXPaths[index], "", columnSizes);
				}
				string url = HubSpotAddresses.BaseAddress(HubSpotAddresses.Kind.Company);
				string repeatElement = HubSpotAddresses.RowsPath(HubSpotAddresses.Kind.Company);
				base.T.SetValue("url", url);
				base.T.SetValue("repeatelement", repeatElement);
				schema.SendRequest(new HubSpotPlainRequestOperation(), base.T, this);
				customProperties.Sort(new PropertyComparer());
				for (int index = 0; index < customProperties.J(); index++)
				{
					CustomProperty property = customProperties.t(index);
					if (!(companyFilter.J() != 0 && !companyFilter.Contains(((Object) property.SelectName))))
					{
						// Company, ticket and deal custom properties go through AddColumn, so they
						// are writable and, unlike contact properties, carry no option values.
						AddColumn(schema, property.Name, property.DataType, "false", "false", property.SelectName, "false", property.RelativeXPath, property.Description, columnSizes);
					}
				}
				AddExtraUrlParametersColumn(v);
			}
			else if (JavaStrings.EqualsIgnoreCase(callTable, "Tickets"))
			{
				for (int index = 0; index < TicketColumnNames.Length; index++)
				{
					bool isKey = false;
					if ((index == 0))
					{
						isKey = true;
					}
					usedColumnNames.V(TicketColumnNames[index].ToLower(), 1);
					// The key column (Id for tickets, DealId for deals) is read-only, while the
					// remaining fixed columns are writable.
					AddColumn(schema, TicketColumnNames[index], TicketColumnTypes[index], isKey ? "true" : "false", System.Convert.ToString(isKey), "", TicketColumnAggregates[index], TicketColumnXPaths[index], "", columnSizes);
				}
				string url = HubSpotAddresses.BaseAddress(HubSpotAddresses.Kind.Ticket);
				string repeatElement = HubSpotAddresses.RowsPath(HubSpotAddresses.Kind.Ticket);
				base.T.SetValue("url", url);
				base.T.SetValue("repeatelement", repeatElement);
				schema.SendRequest(new HubSpotPlainRequestOperation(), base.T, this);
				customProperties.Sort(new PropertyComparer());
				for (int index = 0; index < customProperties.J(); index++)
				{
					CustomProperty property = customProperties.t(index);
					if (!(ticketFilter.J() != 0 && !ticketFilter.Contains(((Object) property.SelectName))))
					{
						AddColumn(schema, property.Name, property.DataType, "false", "false", property.SelectName, "false", property.RelativeXPath, property.Description, columnSizes);
					}
				}
				AddExtraUrlParametersColumn(v);
			}
			else if (JavaStrings.EqualsIgnoreCase(callTable, "Deals"))
			{
				for (int index = 0; index < DealColumnNames.Length; index++)
				{
					bool isKey = false;
					if ((index == 0))
					{
						isKey = true;
					}
					usedColumnNames.V(DealColumnNames[index].ToLower(), 1);
					AddColumn(schema, DealColumnNames[index], DealColumnTypes[index], isKey ? "true" : "false", System.Convert.ToString(isKey), "", DealColumnAggregates[index], DealColumnXPaths[index], "", columnSizes);
				}
				string url = HubSpotAddresses.BaseAddress(HubSpotAddresses.Kind.Deal);
				string repeatElement = HubSpotAddresses.RowsPath(HubSpotAddresses.Kind.Deal);
				base.T.SetValue("url", url);
				base.T.SetValue("repeatelement", repeatElement);
				schema.SendRequest(new HubSpotPlainRequestOperation(), base.T, this);
				customProperties.Sort(new PropertyComparer());
				for (int index = 0; index < customProperties.J(); index++)
				{
					CustomProperty property = customProperties.t(index);
					if (!(dealFilter.J() != 0 && !dealFilter.Contains(((Object) property.SelectName))))
					{
						AddColumn(schema, property.Name, property.DataType, "false", "false", property.SelectName, "false", property.RelativeXPath, property.Description, columnSizes);
					}
				}
				AddExtraUrlParametersColumn(v);
			}

			// Clearing here lets a later ez call on the same instance start without the previous
			// table's names or properties.
			usedColumnNames.Clear();
			customProperties.Clear();
		}

		/// <summary>
		/// This column has no XPath, and it gets an empty size table, so no ColumnSizes entry ever
		/// applies to it.
		/// </summary>
		private void AddExtraUrlParametersColumn(HubSpotOperationContext schema)
		{
			AddColumn(schema, "ExtraUrlParameters", "string", "true", "false", "", "false", "", "An input only property for specifying additional parameters when selecting data from HubSpot. Specify the parameters as name=value pairs in a comma separated list. For instance, 'param1=value1,param2=value2,param3=value3'.", new wQJ<string, string>());
		}

		private void AddColumn(HubSpotOperationContext schema, string columnName, string dataType, string isReadOnly, string isKey, string selectName, string isAggregate, string relativeXPath, string description, wQJ<string, string> columnSizes)
		{
			AddColumn(schema, columnName, dataType, isReadOnly, isKey, selectName, isAggregate, relativeXPath, description, columnSizes, "");
		}

		/// <summary>
		/// Fills one set of schema outputs and closes it with PushItem; the shorter overload
		/// forwards here with an empty alternative XPath.
		/// </summary>
		private void AddColumn(HubSpotOperationContext schema, string columnName, string dataType, string isReadOnly, string isKey, string selectName, string isAggregate, string relativeXPath, string description, wQJ<string, string> columnSizes, string alternativeXPath)
		{
			schema.SetOutput("ColumnName", ax.Ux(columnName, "*", "_"));
			schema.SetOutput("BaseSchemaName", base.a.GetSchemaName());
			schema.SetOutput("BaseCatalogName", base.a.GetCatalogName());
			schema.SetOutput("DataTypeName", dataType);
			schema.SetOutput("IsReadOnly", isReadOnly);
			schema.SetOutput("IsKey", isKey);
			ApplyColumnSize(schema, columnName, dataType, columnSizes);
			schema.SetOutput("other:selectname", selectName);
			schema.SetOutput("other:isaggregate", isAggregate);
			schema.SetOutput("other:relativexpath", relativeXPath);
			schema.SetOutput("other:alternativerelativexpath", alternativeXPath);
			schema.SetOutput("Description", description);
			schema.PushItem();
		}

		private void ApplyColumnSize(HubSpotOperationContext schema, string columnName, string dataType, wQJ<string, string> columnSizes)
		{
			// A table-qualified entry is checked first, so a size given for Deals.Amount wins over
			// one given for Amount alone.
			string qualifiedName = ax.Le((callTable + ("." + columnName)));
			if (columnSizes.ContainsKey(qualifiedName))
			{
				SetColumnSize(schema, qualifiedName, dataType, columnSizes);
			}
			else if (columnSizes.ContainsKey(columnName.ToLower()))
			{
				SetColumnSize(schema, columnName, dataType, columnSizes);
			}
		}

		private void SetColumnSize(HubSpotOperationContext schema, string sizeKey, string dataType, wQJ<string, string> columnSizes)
		{
			// Numeric types get their size as NumericPrecision; every other type gets it as
			// ColumnSize.
			if (IsNumericType(dataType))
			{
				schema.SetOutput("NumericPrecision", columnSizes.V((sizeKey.ToLower())));
			}
			else
			{
				schema.SetOutput("ColumnSize", columnSizes.V((sizeKey.ToLower())));
			}
		}

		/// <summary>
		/// Differs from AddColumn in three ways: IsKey and isaggregate are always false, no
		/// alternative XPath is set, and the property's options are pushed as other:optionvalues.
		/// For example, options Lead→lead and Open→Open produce "Lead:lead", because pairs whose
		/// label equals their value are left out.
		/// </summary>
		private void AddPropertyColumn(HubSpotOperationContext schema, string columnName, string dataType, string isReadOnly, string selectName, string relativeXPath, string description, wQJ<string, string> columnSizes, wQJ<string, string> options)
		{
			schema.SetOutput("ColumnName", ax.Ux(columnName, "*", "_"));
			schema.SetOutput("BaseSchemaName", base.a.GetSchemaName());
			schema.SetOutput("BaseCatalogName", base.a.GetCatalogName());
			schema.SetOutput("DataTypeName", dataType);
			schema.SetOutput("IsReadOnly", isReadOnly);
			schema.SetOutput("IsKey", "false");
			ApplyColumnSize(schema, columnName, dataType, columnSizes);
			schema.SetOutput("other:selectname", selectName);
			schema.SetOutput("other:isaggregate", "false");
			schema.SetOutput("other:relativexpath", relativeXPath);
			TextBuilder optionValues = new TextBuilder();
			ItemEnumeration labels;
			for (labels = FLR.kP<string, string>(options); labels.vy(); )
			{
				string label = ((string) labels.vx());
				string value = options.V((label));
				if (!(label.Equals((value))))
				{
					// A comma goes before every kept pair except the first, giving "a:1,b:2".
					if ((optionValues.t() > 0))
					{
						optionValues.va(",");
					}
					optionValues.va(label + ":" + value);
				}
			}
			schema.SetOutput("other:optionvalues", optionValues.ToString());
			schema.SetOutput("Description", description);
			schema.PushItem();
		}

		private bool IsNumericType(string dataType)
		{
			return ax.fc(dataType, "int") || ax.fc(dataType, "integer") || ax.fc(dataType, "double") || ax.fc(dataType, "decimal") || ax.fc(dataType, "long");
		}

		public string fl()
		{
			return "";
		}

		/// <summary>
		/// A name not yet used comes back unchanged. A used one gets the stored count plus one
		/// appended, and that new count is stored under the original key: with email recorded as 1,
		/// a second Email becomes Email2 and email is then set to 2.
		/// </summary>
		private string MakeUniqueName(string name, wQJ<string, int> usedNames)
		{
			string key = name.ToLower();
			int count;
			string result;
			if (usedNames.ContainsKey((key)))
			{
				count = usedNames.V((key)) + 1;
				usedNames.N((key));
				usedNames.V((key), count);
				key = name + count;
			}
			else
			{
				key = name;
			}

			result = key;
			return result;
		}

		/// <summary>
		/// Called once per property row while SendRequest runs; each call appends one
		/// CustomProperty for ez to sort and filter afterwards.
		/// </summary>
		public void fv(HubSpotScriptItem row)
		{
			string columnName = "";
			string label;
			// With display names on, the label is used, falling back to the name field when ax.LZ
			// holds for the label, and the result is passed through J.
			if (!(useDisplayNames))
			{
				columnName = row.GetValue("name");
			}
			else
			{
				label = row.GetValue("label");
				if (ax.LZ(label))
				{
					label = row.GetValue("name");
				}
				columnName = J(label);
			}

			// The simple-name step runs after the name source is chosen and before the uniqueness
			// check, so clashes are judged on the final form.
			if (useSimpleNames)
			{
				columnName = ax.dh(columnName);
			}
			columnName = MakeUniqueName(columnName, usedColumnNames);
			CustomProperty property = new CustomProperty();
			property.Name = columnName;
			string dataType;
			string fieldType;
			dataType = row.GetValue("type");
			fieldType = row.GetValue("fieldtype");
			// Type mapping ignores case: number becomes double and bool becomes boolean; string,
			// datetime and date keep their original text; any other type, such as enumeration,
			// becomes string.
			if (JavaStrings.EqualsIgnoreCase(dataType, "number"))
			{
				dataType = "double";
			}
			else if (JavaStrings.EqualsIgnoreCase(dataType, "bool"))
			{
				dataType = "boolean";
			}
			else if (!(JavaStrings.EqualsIgnoreCase(dataType, "string") || JavaStrings.EqualsIgnoreCase(dataType, "datetime") || JavaStrings.EqualsIgnoreCase(dataType, "date")))
			{
				dataType = "string";
			}
			property.DataType = dataType;
			// SelectName and the XPath always use the raw name, whatever column name was chosen;
			// for example, name createdate gives /properties/createdate/value.
			property.SelectName = row.GetValue("name");
			property.RelativeXPath = "/properties/" + row.GetValue("name") + "/value";
			property.Description = row.GetValue("description");
			wQJ<string, string> options = new wQJ<string, string>();
			// The column map is taken from the first row and reused for every later row, so all
			// rows are read with that first layout.
			if (cnw == null)
			{
				cnw = ((KeyValueTable)row.GetColumns());
			}
			if (cnw.ContainsKey("options_value"))
			{
				RowValues values = ((RowValues)row.GetRowValues());
				int valueIndex = ((int)cnw.C("options_value"));
				int labelIndex = ((int)cnw.C("options_label"));
				// Options are read only when the row holds at least valueIndex + 1 values and the
				// value entry is itself a RowValues list.
				if (values.I() > valueIndex)
				{
					object optionValues = values.X(valueIndex);
					object optionLabels = values.X(labelIndex);
					if (optionValues is RowValues)
					{
						RowValues valueList = ((RowValues)optionValues);
						RowValues labelList = ((RowValues)optionLabels);
						// Labels and values are paired by position, and the loop runs over the
						// label list's count.
						for (int index = 0; index < labelList.I(); index++)
						{
							options.V((string)labelList.X(index), (string)valueList.X(index));
						}
					}
				}
			}
			property.Options = options;
			// The final name is recorded so that a later row with the same name receives a suffix.
			usedColumnNames.V(columnName.ToLower(), 1);
			customProperties.Add(property);
		}

		/// <summary>
		/// Every entry is lowercased before it is stored; when the file name fails the ax.LZ check,
		/// the file is never read and the list stays empty.
		/// </summary>
		private ObjectList<string> ReadPropertyFilter(string fileName)
		{
			ObjectList<string> names = new ObjectList<string>();
			if (!ax.LZ(fileName))
			{
				string content = LocalFiles.b(v, fileName, (2));
				string[] entries = ax.VV(content, ',');
				for (int index = 0; index < entries.Length; index++)
				{
					String entry = entries[index];
					names.Add((Object)entry.ToLower());
				}
			}
			return names;
		}

		/// <summary>
		/// State shared between ez and fv during one call: fv fills customProperties and
		/// usedColumnNames, and ez reads and then clears them; cnw keeps the column map from the
		/// first row.
		/// </summary>
		protected internal KeyValueTable cnw = null;
		private ObjectList<CustomProperty> customProperties = new ObjectList<CustomProperty>();
		private wQJ<string, int> usedColumnNames = new wQJ<string, int>();
		private bool useDisplayNames = false;
		private bool useSimpleNames = false;

		/// <summary>
		/// Per-table array lengths: contacts 11, deals 5, companies 2, tickets 4. An empty XPath,
		/// as for ListId and SearchTerms, gives a column with no path into the response.
		/// </summary>
		static FzH()
		{
			ContactColumnNames = new string[] {"VID", "ListId", "SearchTerms", "CanonicalVid", "ProfileToken", "ProfileUrl", "IdentityProfilesAggregate", "FormSubmissionsAggregate", "MergeAuditsAggregate", "MergedVidsAggregate", "ListMembershipsAggregate"};
			ContactColumnTypes = new string[] {"long", "long", "string", "long", "string", "string", "string", "string", "string", "string", "string"};
			ContactColumnAggregates = new string[] {"false", "false", "false", "false", "false", "false", "true", "true", "true", "true", "true"};
			ContactColumnXPaths = new string[] {"/vid", "", "", "/canonical-vid", "/profile-token", "/profile-url", "/identity-profiles", "/form-submissions", "/merge-audits", "/merged-vids", "/list-memberships"};
			ContactColumnAlternativeXPaths = new string[] {"/vid", "", "", "", "/publicToken", "/profile-url", "/identities", "/formSubmissions", "/mergeAudit", "/mergedVids", "/listMembership"};
			DealColumnNames = new string[] {"DealId", "IsDeleted", "AssociatedCompanyIds", "AssociatedDealIds", "AssociatedVids"};
			DealColumnTypes = new string[] {"long", "boolean", "string", "string", "string"};
			DealColumnXPaths = new string[] {"/dealId", "/isDeleted", "/associations/associatedCompanyIds", "/associations/associatedDealIds", "/associations/associatedVids"};
			DealColumnAggregates = new string[] {"false", "false", "false", "false", "false"};
			CompanyColumnNames = new string[] {"CompanyId", "IsDeleted"};
			CompanyColumnTypes = new string[] {"long", "boolean"};
			CompanyColumnXPaths = new string[] {"/companyId", "/isDeleted"};
			TicketColumnNames = new string[] {"Id", "PortalId", "Version", "IsDeleted"};
			TicketColumnTypes = new string[] {"long", "long", "long", "boolean"};
			TicketColumnXPaths = new string[] {"/objectId", "/portalId", "/version", "/isDeleted"};
			TicketColumnAggregates = new string[] {"false", "false", "false", "false"};
		}
	}
}
