/*
 * Sits in front of the next data access layer and adds user-defined views from the registered view
 * stores under one view catalog and schema. Metadata calls merge the view catalog, schema, tables
 * and columns with what the next layer reports. ExecuteQuery rewrites SELECT statements that
 * reference views into nested queries and sends CREATE, ALTER and DROP LOCAL VIEW to every store.
 * Other statements pass through to the base class. Each store receives the view schema name when
 * it is added.
 */
using EvdeFen.Sql;

namespace DevOpsConnector
{
	class ViewAwareDataAccess:ProxyIDataAccess
	{
		private readonly DataConnection connection;

		private readonly ItemList<LocalViewStore> viewStores;

		private string viewSchema;

		public ViewAwareDataAccess(DataConnection connection, IDataAccess next):base(connection, next)
		{
			this.connection = connection;
			this.viewStores = new ItemList<LocalViewStore>();
		}

		/// <summary>
		/// The schema name is computed once and cached, so every store gets the same value.
		/// </summary>
		public void AddViewStore(LocalViewStore group)
		{
			group.SetSchemaName(GetViewSchema());
			this.viewStores.Add(group);
		}

		public override CatalogInfo[] GetCatalogs()
		{
			CatalogList catalogList = null;
			if (base._next != null)
			{
				catalogList = new CatalogList(base._next.GetCatalogs());
			}

			if (catalogList == null)
			{
				catalogList = new CatalogList();
			}

			// The view catalog is appended only when catalogList.F gives -1 for its name, so a
			// catalog of the same name from the next layer is not repeated.
			CatalogInfo[] userDefinedCatalogs = DefaultCatalogs();
			foreach (CatalogInfo udf in userDefinedCatalogs)
			{
				if (catalogList.F(udf.GetCatalogName()) == -1)
				{
					catalogList.h(udf);
				}
			}

			return catalogList.X();
		}

		public override SchemaInfo[] GetSchemas(string catalog)
		{
			SchemaList schemaList = null;
			if (base._next != null)
			{
				schemaList = new SchemaList(base._next.GetSchemas(catalog));
			}

			SchemaInfo[] result;
			if (schemaList != null)
			{
				string myCatalog = GetViewCatalog();

				// Defaults join the next layer's schemas only for a null catalog or one matching
				// the view catalog; with no next layer the defaults are returned alone.
				if (catalog == null || StringUtil.yr(catalog, myCatalog))
				{
					SchemaInfo[] userDefined = DefaultSchemas();
					foreach (SchemaInfo udf in userDefined)
					{
						if (schemaList.X(udf.GetCatalogName(), udf.GetSchemaName()) == -1)
						{
							schemaList.h(udf);
						}
					}
				}

				result = schemaList.O();
			}
			else
			{
				result = DefaultSchemas();
			}

			return result;
		}

		public override ColumnInfo[] GetColumns(string catalog, string schema, string tableName)
		{
			string myCatalog = GetViewCatalog();
			string mySchema = GetViewSchema();
			// Views are searched only when catalog and schema are each null or match the view ones
			// and StringUtil.QL(tableName) is false; otherwise the next layer answers.
			if (!(catalog != null && !StringUtil.yr(catalog, myCatalog) || schema != null && !StringUtil.yr(schema, mySchema) || StringUtil.QL(tableName)))
			{
				string adjustedTableName = tableName;
				ColumnInfo[] result = null;
				using (ItemEnumerator<LocalViewStore> i = this.viewStores.GetIterator())
				{
					while (i.MoveNext())
					{
						LocalViewStore g = i.Current;
						string[] validViews = g.GetNames(LocalViewStore.ViewsType);

						// The first store whose view list contains the name wins, and that store's
						// own spelling of the name is used for the column lookup.
						int index = StringUtil.yM(validViews, adjustedTableName);
						if (index >= 0)
						{
							adjustedTableName = validViews[index];

							result = g.GetViewColumns(myCatalog, mySchema, adjustedTableName);

							break;
						}
					}
				}

				// A null from the matching store, such as one caused by a schema mismatch in
				// GetViewColumns, also falls through to the next layer.
				if (result != null)
				{
					return result;
				}
			}

			return _next.GetColumns(catalog, schema, tableName);
		}

		public override TableInfo[] GetTables(string catalog, string schema, string tableName, string[] tableTypes)
		{
			TableInfoCollection tableList = new TableInfoCollection();
			string myCatalog = GetViewCatalog();
			string mySchema = GetViewSchema();
			// Views are listed only when no table types are given or "VIEW" is among them, and
			// only under a null or matching catalog and schema.
			if (tableTypes == null || StringUtil.yk(tableTypes, "VIEW"))
			{
				if (catalog == null || StringUtil.yr(catalog, myCatalog))
				{
					if (schema == null || StringUtil.yr(schema, mySchema))
					{
						if (this.viewStores != null)
						{
							for (int i = 0; i < this.viewStores.GetCount(); ++i)
							{
								LocalViewStore g = this.viewStores.ItemAt(i);
								string[] validViews = g.GetNames(LocalViewStore.ViewsType);
								// When the capability checker's n reports true, the catalog, the
								// schema and each view name are passed through StringUtil.TB
								// before being listed.
								bool cc = this.connection.GetCapabilityChecker().n();
								if (cc)
								{
									myCatalog = StringUtil.TB(myCatalog);
									mySchema = StringUtil.TB(mySchema);
								}
								foreach (string v in validViews)
								{
									if (tableName == null || StringUtil.yr(tableName, v))
									{
										string adjustedViewName = v;
										if (cc)
										{
											adjustedViewName = StringUtil.TB(adjustedViewName);
										}
										tableList.h(new TableInfo(myCatalog, mySchema, adjustedViewName, "VIEW", null, null, false, null));
									}
								}
							}
						}
					}
				}
			}

			// The next layer's tables are added unless both catalog and schema match the view
			// ones, so a request aimed exactly at the view schema gets views only.
			if (!(StringUtil.yr(catalog, myCatalog) && StringUtil.yr(schema, mySchema)))
			{
				if (base._next != null)
				{
					tableList.u(base._next.GetTables(catalog, schema, tableName, tableTypes));
				}
			}

			TableInfo[] result = tableList.GetAllTables();
			return result;
		}

		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int behavior)
		{
			SQLQuery sqlQuery = statement.GetQuery();
			SqlParser parser = sqlQuery.GetQuery();
			if (parser.GetSelect() != null)
			{
				// Substitution mode with nested-table creation off replaces only tables whose
				// schema matches a store's view schema.
				bool useAsView = new LocalViewRewriter(useLocalViews: false, createLocalView: false).Rewrite(this.viewStores, sqlQuery.GetQuery());
				if (useAsView)
				{
					CriteriaAwareQuery psqlStmt = new CriteriaAwareQuery();
					psqlStmt.SetContext(this.connection.AsConnection());
					// The parser is read back from the statement, so the tree that Rewrite changed
					// in place is what gets executed.
					psqlStmt.SetParser(sqlQuery.GetQuery());
					psqlStmt.SetResultType(1);
					psqlStmt.ResolveCacheTable();
					return psqlStmt.ExecuteQuery2(parameters);
				}
			}
			else if (parser.GetCreateView() != null)
			{
				SqlCreateViewStatement createView = parser.GetCreateView();
				if (createView.IsLocalView())
				{
					// A column list on a local view is rejected before any store is touched.
					if (createView.GetColumns() != null && createView.GetColumns().Size() > 0)
					{
						throw MessageFormatter.I("CustomizedSchemaDataContext", "The user defined view does not support create view with columns.");
					}

					// Every store receives the create; JsonViewStore throws when the name already
					// exists, while ObjectViewStore only returns false.
					using (ItemEnumerator<LocalViewStore> i = this.viewStores.GetIterator())
					{
						while (i.MoveNext())
						{
							LocalViewStore g = i.Current;
							SqlTable table = createView.GetTable();

							g.CreateLocalView(table.GetName(), createView.GetViewQuery());
						}
					}

					return new ResultSetBuilder(this.connection, null).S(0).n();
				}

			}
			else if (parser.GetAlterView() != null)
			{
				SqlAlterViewStatement alterView = parser.GetAlterView();
				if (alterView.IsLocalView())
				{
					if (alterView.GetColumns() != null && alterView.GetColumns().Size() > 0)
					{
						throw MessageFormatter.I("CustomizedSchemaDataContext", "The user defined view does not support alter view with columns.");
					}

					using (ItemEnumerator<LocalViewStore> i = this.viewStores.GetIterator())
					{
						while (i.MoveNext())
						{
							LocalViewStore g = i.Current;
							SqlTable table = alterView.GetTable();

							g.AlterLocalView(table.GetName(), alterView.GetViewQuery());
						}
					}

					return new ResultSetBuilder(this.connection, null).S(0).n();
				}

			}
			else if (parser.GetDrop() != null)
			{
				SqlDropStatement dropView = parser.GetDrop();
				// Only a drop whose target type is "LOCAL VIEW" is handled here; other drops go to
				// the base class.
				if (StringUtil.yr(dropView.DropTargetType(), "LOCAL VIEW"))
				{
					if (dropView.GetColumns() != null && dropView.GetColumns().Size() > 0)
					{
						throw MessageFormatter.I("CustomizedSchemaDataContext", "The user defined view does not support drop view with columns.");
					}

					using (ItemEnumerator<LocalViewStore> i = this.viewStores.GetIterator())
					{
						while (i.MoveNext())
						{
							LocalViewStore g = i.Current;
							SqlTable table = dropView.GetTable();

							g.DropLocalView(table.GetName());
						}
					}

					return new ResultSetBuilder(this.connection, null).S(0).n();
				}
			}

			// SELECTs that touched no view, non-local view statements and every other statement
			// reach the base class unchanged.
			return base.ExecuteQuery(statement, parameters, behavior);
		}

		public CatalogInfo[] DefaultCatalogs()
		{
			CatalogInfo[] catalogInfoArray;
			if (HasSources())
			{
				catalogInfoArray = new CatalogInfo[1]
				{
					new CatalogInfo(GetViewCatalog(), null)
				};
			}
			else
			{
				catalogInfoArray = new CatalogInfo[0];
			}

			return catalogInfoArray;
		}

		public SchemaInfo[] DefaultSchemas()
		{
			SchemaInfo[] schemaInfoArray;
			if (HasSources())
			{
				schemaInfoArray = new SchemaInfo[1]
				{
					new SchemaInfo(GetViewCatalog(), GetViewSchema(), null)
				};
			}
			else
			{
				schemaInfoArray = new SchemaInfo[0];
			}

			return schemaInfoArray;
		}

		/// <summary>
		/// Returns true as soon as any store's HasNoSource reports true; with no stores it returns
		/// false.
		/// </summary>
		public bool HasSources()
		{
			using (ItemEnumerator<LocalViewStore> i = this.viewStores.GetIterator())
			{
				while (i.MoveNext())
				{
					LocalViewStore g = i.Current;
					if (g.HasNoSource())
					{
						return true;
					}
				}
			}

			return false;
		}

		private string GetViewSchema()
		{
			// The schema comes from the UserViewsSchemaName property, falling back to "UserViews",
			// and the stored value is reused from then on, so later property changes are not seen.
			if (StringUtil.QL(this.viewSchema))
			{
				this.viewSchema = this.connection.GetConnectionProperty("UserViewsSchemaName");
				if (StringUtil.QL(this.viewSchema))
				{
					this.viewSchema = "UserViews";
				}
			}
			return this.viewSchema;
		}

		/// <summary>
		/// Reads the catalog from the property named by the catalog option, or from "catalog"; when
		/// that is null, "EvdeFen" is used.
		/// </summary>
		private string GetViewCatalog()
		{
			// Unlike the schema, the catalog is not cached, so each metadata call reads the
			// properties again.
			string catalogProp = this.connection.GetStringOptionOrDefault(DbOptions.CatalogProperty, null);
			string myCatalog;
			if (StringUtil.QL(catalogProp))
			{
				myCatalog = this.connection.GetConnectionProperty("catalog");
			}
			else
			{
				myCatalog = this.connection.GetConnectionProperty(catalogProp);
			}
			if (myCatalog == null)
			{
				myCatalog = "EvdeFen";
			}
			return myCatalog;
		}
	}
}
