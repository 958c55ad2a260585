/*
 * Describes the columns of tables and views. Execute first pushes column rows from five embedded
 * resource definitions. It then maps each table's entity value to its TableInfo, either for every
 * table and view or for the one requested, and finally hands over to the base describe logic
 * through y. The overrides adjust names, per-table capability flags and the Id, Users and Groups
 * columns. They use tablesByEntity and two flags so each extra column set is written once per
 * instance.
 */
using System;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
	internal class TableMetadataBuilder : MetadataProviderBase, IOperation
	{
		public void Execute(RequestContext requestObject)
		{
			this.PrepareRequest(requestObject);
			ddq = false;
			dfp = false;
			AuthSettingsProvider.ConfigureConnection((IDataConnection)siteConnection, requestObject, requestSettings);
			requestSettings.SetValue("url", siteUrl + "_api");

			// Load resource file definitions.
			AddResourceColumns(@"Attachments", @"AttachmentsInternal.rsd");
			AddResourceColumns(@"SubSites", @"SubSitesInternal.rsd");
			
			AddResourceColumns(@"RoleAssignments", @"RoleAssignmentsInternal.rsd");
			AddResourceColumns(@"RoleAssignmentMember", @"RoleAssignmentMemberInternal.rsd");
			AddResourceColumns(@"RoleDefinitionBindings", @"RoleDefinitionBindingsInternal.rsd");

			try
			{
				string tableName = requestObject.GetInputValue("tablename");

				// With no tablename, every table is mapped, but views only when they carry an
				// entity value. A named table is looked up through CacheWriter.F and mapped alone.
				if (StringHelper.IsNullOrEmpty(tableName))
				{
					foreach (TableInfo tableInfo in siteConnection.GetTables(null, null, null))
					{
						tablesByEntity.N(tableInfo.GetExtraInfo("entity"), tableInfo);
					}
					
					foreach (TableInfo viewInfo in siteConnection.GetViews(null, null, null))
					{
						if (viewInfo.GetExtraInfo("entity") != null)
						{
							tablesByEntity.N(viewInfo.GetExtraInfo("entity"), viewInfo);
						}
					}
				}
				else
				{
					TableInfo tableInfo = CacheWriter.F(requestObject, tableName, true);
					tablesByEntity.N(tableInfo.GetExtraInfo("entity"), tableInfo);
				}
			}
			catch (Exception exception) {
				// Any failure while loading tables is wrapped in a BatchException, so y is never
				// reached with a partial mapping.
				throw new BatchException(exception);
			}
			
			this.y(requestObject);
		}
		
		protected internal override string NormalizeName(string word)
		{
			// Decodes XML-escaped characters and then removes spaces before the base rule applies;
			// for example, a decoded name Due Date becomes DueDate.
			word = StringHelper.qd(XmlNameDecoder.Decode(word), @" ", "");
			string dataType = base.NormalizeName(word);
			return dataType;
		}

		protected internal override void ApplyOptions(RequestOptions describeTableArgs)
		{
			// Files without G gets other:supportsorderby false, and the LinkFilename column of
			// Documents gets other:supportsfilter false. Both are written before any base options.
			if (StringHelper.EqualsIgnoreCase("Files", describeTableArgs.S) && !describeTableArgs.G)
			{
				handlerContext.SetOutputValue("other:supportsorderby", "false");
			}
			else if (StringHelper.EqualsIgnoreCase("Documents", describeTableArgs.S) && StringHelper.EqualsIgnoreCase(describeTableArgs.d, "LinkFilename"))
			{
				handlerContext.SetOutputValue("other:supportsfilter", "false");
			}
			// The five tables whose columns come from resource files skip the base options
			// entirely.
			if (!StringHelper.qb(new string[] { "Attachments", "Subsites", "RoleAssignments", "RoleAssignmentMember", "RoleDefinitionBindings"}, describeTableArgs.S, true))
			{
				base.ApplyOptions(describeTableArgs);			
			}
		}
		
		protected internal override void ApplyUserGroupColumns(RowSet writer, RequestContext request, string tableName, TableDefinition builder, ColumnSet options, QueryOptions describeColumnArgs, string description)
		{
			foreach (RowRecord colInfo in builder.dhf)
			{
				if(StringHelper.EqualsIgnoreCase(colInfo.H, @"Id")) {
					colInfo.A = true;
				}
			}
			// The entity lookup tries the table name first, then builder.u. If neither is found,
			// entityTable is null and only the fixed Users or Groups columns below can be added.
			TableInfo entityTable = tablesByEntity.ContainsKey(tableName) ? tablesByEntity.l(tableName) : tablesByEntity.ContainsKey(builder.u) ? tablesByEntity.l(builder.u) : null;
			if (entityTable != null)
			{
				base.ApplyUserGroupColumns(writer, request, entityTable.GetTableName(), builder, options, describeColumnArgs, description);
				// A Users table mapped to an entity already gets its base columns, so only GroupId
				// is added. usersColumnsAdded keeps it from being written twice.
				if (StringHelper.EqualsIgnoreCase(entityTable.GetTableName(), "Users") && !usersColumnsAdded)
				{
					AddColumnDefinition(handlerContext, @"Users", @"GroupId", "Edm.Int", "false", @"GroupId", @"The group id the user is added to.", "true");
					usersColumnsAdded = true;
				}
			}
			else if (StringHelper.EqualsIgnoreCase(tableName, "Users") && !usersColumnsAdded)
			{
				// A Users table with no entity mapping gets four fixed columns, GroupId included.
				// The three branches are exclusive, and each flag makes its set write once.
				AddColumnDefinition(handlerContext, @"Users", @"LoginName", "Edm.String", "false", @"LoginName", @"The login name of the user.", "false");
				AddColumnDefinition(handlerContext, @"Users", @"Title", "Edm.String", "false", @"Title", @"The Title of the user.", "false");
				AddColumnDefinition(handlerContext, @"Users", @"IsHiddenInUI", "Edm.Boolean", "false", @"IsHiddenInUI", @"A boolean indicating if the user is hidden in UI.", "false");
				AddColumnDefinition(handlerContext, @"Users", @"GroupId", "Edm.Int", "false", @"GroupId", @"The group id the user is added to.", "true");
				usersColumnsAdded = true;
			}
			else if (StringHelper.EqualsIgnoreCase(tableName, "Groups") && !groupsColumnsAdded)
			{
				AddColumnDefinition(handlerContext, @"Groups", @"Id", "Edm.Int", "false", @"Id", @"The Group Id", "false");
				groupsColumnsAdded = true;
			}
		}
		
		public string GetSourceTag()
		{
			string text = "";
			return text;
		}

		private void AddResourceColumns(string tableName, string resourceName)
		{
			// Any error, such as a missing resource, is swallowed. That table is left with no
			// resource columns and Execute continues.
			try
			{
				ResourceReader reader = new ResourceReader(siteConnection, null);
				// Only entries whose info:type is data or input become columns; all other entries
				// are skipped.
				ItemList<ConnectionParameters> resourceDefs = reader.j(reader.g(resourceName));

				foreach (ConnectionParameters resourceDef in resourceDefs)
				{
					string resourceType = resourceDef.GetValue("info:type");
					if (resourceType != null && (StringSlicer.EqualsIgnoreCase(resourceType, "data") || StringSlicer.EqualsIgnoreCase(resourceType, "input")))
					{
						AddColumnDefinition(handlerContext, tableName,
							resourceDef.GetValue("info:name"),
							resourceDef.GetValue("info:datatype"),
							resourceDef.GetValue("info:iskey"),
							resourceDef.GetValue("other:internalcolumnname"),
							resourceDef.GetValue("info:description"),
							resourceDef.GetValue("other:reflectvalue")
						);
					}
				}
			}
			catch (Exception)
			{
				// ignored
			}
		}

		protected internal void AddColumnDefinition(RequestContext request, string tableName, string columnName, string dataType, string isKey, 
			string internalColumnName, string description, string reflectValue)
		{
			request.SetOutputValue("columnname", columnName);
			request.SetOutputValue("other:datasourcedatatype", dataType);
			request.SetOutputValue("iskey", isKey);
			request.SetOutputValue("other:reflectvalue", reflectValue);
			request.SetOutputValue("other:internalcolumnname", internalColumnName);
			request.SetOutputValue("TableName", tableName); 
			// The source type, such as Edm.Int, is mapped through TypeMapper.s and HandlerBase.y
			// to the type name written with the row.
			request.SetOutputValue("DataTypeName", HandlerBase.y(TypeMapper.s(dataType)));
			request.SetOutputValue("BaseCatalogName", siteConnection.GetCatalogName());
			request.SetOutputValue("BaseSchemaName", siteConnection.GetSchemaName());
			request.SetOutputValue("Description", description);
			request.PushOutput();
		}
		
		/// <summary>
		/// Keyed by the entity value written with each table or view row, for example Users1 for
		/// the Users view, and filled in Execute before y runs.
		/// </summary>
		private StringMap<string, TableInfo> tablesByEntity = new StringMap<string, TableInfo>();
		private bool usersColumnsAdded = false;
		private bool groupsColumnsAdded = false;
	}
}
