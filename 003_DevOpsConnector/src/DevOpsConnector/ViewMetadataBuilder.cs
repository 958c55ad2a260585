using EvdeFen.Sql;

namespace DevOpsConnector
{

	/// <summary>
	/// Since - .Net Core does not have functionality for rendering OData requests, EDMX files .
	/// and authenticating with Azure AD (OK, it does - but certain Azure AD services return an additional
	/// form which must be POSTed to double verify authority) we have a need to request logic that is
	/// cross platform.
	/// </summary>
	internal class ViewMetadataBuilder : RequestHandlerBase, IOperation
	{
		public string GetDisplayName()
		{
			return "";
		}

		/// <summary>
		/// The entry/control logic that defines where some logic will be executed.
		/// </summary>
		public void Execute(IRequestContext input)
		{
			this.L(input);
			LoadViews(input);
		}

		/// <summary>
		/// Main logic executed for autorest data retrieval </summary>
		/// <param name="input"> a datarow representing a request and any headers we need to tack on </param>
		public void LoadViews(IRequestContext input)
		{
			if (!ColumnLister.dh(input))
			{
				return;
			}

			DefineViewColumns();
			input.DA().UH(true);
			input.DA().Us(viewColumns);
			bool storedProceduresAsViews = dcr.GetBoolConnectionProperty("StoredProceduresAsViews", false);
			if (storedProceduresAsViews)
			{
				this.AddStoredProcedures();
			}

			if (StringUtil.QL(dco))
			{
				dco = dcn.Dz("url");
			}

			NavigationPropertiesAsViews = dcr.GetBoolConnectionProperty("NavigationPropertiesAsViews", NavigationPropertiesAsViews);
			if (!NavigationPropertiesAsViews)
			{
				NavigationPropertiesAsViews = dcr.GetBoolConnectionProperty("NavigationProperitesAsViews", false);
			}

			if (NavigationPropertiesAsViews)
			{
				var loader = new MetadataLoader();
				UseSimpleNames = dcr.GetBoolConnectionProperty("UseSimpleNames", false);
				input.gi(loader, dcn);
				MetadataSchema schema = loader.R();
				AddNavigationViews(schema);

				//HACK - Up stream, this wasn't populated with the tested property. Patch in the fix.
				if (StringUtil.QL(dcr.GetConnectionProperty("_DetectedODataVersion")))
				{
					dcr.SetConnectionProperty("_DetectedODataVersion", "" + schema.j);
				}
			}
		}

		/// <summary>
		/// Add Stored Procedures to Navigation Informaiton
		/// </summary>
		private void AddStoredProcedures()
		{
			try
			{
				EvdeFen.Sql.SpInfo[] procedures;
				procedures = dcr.GetProcedures(dcr.GetCatalogName(), dcr.GetSchemaName(), null);
				foreach (EvdeFen.Sql.SpInfo procedure in procedures)
				{
					bool returnsCollection = StringUtil.yc(procedure.GetExtraInfo("other:returnscollection"), false)
					                       && !StringUtil.yc(procedure.GetExtraInfo("other:containsComplexTypeInput"), false);
					if (returnsCollection)
					{
						var row = (ChangeList) dcm.DA().Dz();
						if (row.Capacity < 9)
						{
							row.Capacity = 9;
						}

						string procedureName = procedure.GetProcedureName();
						row.Add((object) dcr.GetSchemaName());
						row.Add((object) dcr.GetCatalogName());

						row.Add((object) n(this.UseSimpleNames ? StringUtil.Qs(procedureName) : procedureName)); // name or simpleName
						row.Add((object) "false"); // isSingle
						row.Add((object) procedureName); // title - title is simple name if specified
						row.Add((object) ""); // href
						row.Add((object) "navigation_set"); // kind
						row.Add((object) "VIEW");
						row.Add((object) "true");

						dcm.Dj();
					}
				}
			}
			catch (System.Exception ex)
			{
				if (dcr.GetLogger() != null)
				{
					dcr.GetLogger().Log(3, "", StringUtil.LD(ex));
				}
			}
		}

		private void DefineViewColumns()
		{
			// order of output obviated by resource datarow having perma column names
			viewColumns.G("BaseSchemaName".ToLower(), (object) 0);
			viewColumns.G("BaseCatalogName".ToLower(), (object) 1);
			viewColumns.G("TableName".ToLower(), (object) 2);
			viewColumns.G("TableType".ToLower(), (object) 7);
			viewColumns.G("other:ParentIsSingle".ToLower(), (object) 3);
			viewColumns.G("other:TableRealName".ToLower(), (object) 4);
			viewColumns.G("other:TableHref".ToLower(), (object) 5);
			viewColumns.G("other:TableKind".ToLower(), (object) 6);
			viewColumns.G("other:executeAsSP".ToLower(), (object) 8);
		}

		protected internal bool UseSimpleNames = false;
		protected internal bool IncludeStoredProcedures = false;
		protected internal bool NavigationPropertiesAsViews = true;
		private ObjectDictionary viewColumns = new ObjectDictionary();

		/// <summary>
		/// Add Navigation Information to the API
		/// </summary>
		/// <param name="schema"> a metadata object containing the Entity of Note </param>
		private void AddNavigationViews(MetadataSchema schema)
		{
			var builder = new SqlTextBuilder();

			foreach (SchemaGroup group in schema.dfy)
			{
				foreach (TableEntry table in group.P)
				{
					foreach (NavigationEntry navigation in table.T.k)
					{
						var row = (ChangeList) dcm.DA().Dz();
						if (row.Capacity < 8)
						{
							row.Capacity = 8;
						}

						builder.a(0);
						builder.Uj(table.Q).Uj("_").Uj(navigation.t);
						string viewName = builder.ToString();

						row.Add((object) RequestHandlerBase.d(dcr, dcn));
						row.Add((object) dcr.GetCatalogName());
						row.Add((object) n(this.UseSimpleNames ? StringUtil.Qs(viewName) : viewName)); // name or simpleName
						row.Add((object) (table.H ? "true" : "false")); // isSingle
						row.Add((object) viewName); // title - title is simple name if specified

						builder.a(0);
						// href = http://services.odata.org/OData/OData.svc/Suppliers(0)/Products
						builder.Uj(dco).Uj(table.Q).Uj("/").Uj(navigation.t);
						row.Add((object) builder.ToString()); // href
						row.Add((object) (navigation.m ? "navigation_set" : "navigation_single")); //kind
						row.Add((object) "VIEW");
						row.Add((object) "false");

						dcm.Dj();
					}
				}
			}
		}
	}
}
