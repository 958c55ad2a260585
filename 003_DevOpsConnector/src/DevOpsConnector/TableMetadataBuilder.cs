using System;

namespace DevOpsConnector
{
	internal class TableMetadataBuilder : RequestHandlerBase, IResultSink, IOperation
	{
		protected internal string BaseUrl;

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
			LoadMetadata(input);
		}

		/// <summary>
		/// Main logic executed for resource datarow creation </summary>
		/// <param name="input"> a list of datarow requests </param>
		public void LoadMetadata(IRequestContext input)
		{
			if (!ColumnLister.dU(input))
			{
				return;
			}

			//This was moved earlier in the stack due to error propagation through this code.
			this.useSimpleNames = dcr.GetBoolConnectionProperty("UseSimpleNames", false);
			BaseUrl = dcn.Dz("url");
			if (!StringUtil.QL(BaseUrl) && !BaseUrl.EndsWith("/"))
			{
				BaseUrl += "/";
			}

			//Only utilize the special code path to scrape into the $metadata endpoint itself on demand
			if (StringUtil.QL(dcr.GetConnectionProperty("Url")) || !dcr.GetConnectionProperty("Url").ToLower().EndsWith("$metadata"))
			{
				dcn.KU("addHeadersToOutput", "true");
				if (dcy && StringUtil.QL(dcr.GetConnectionProperty("_sapcsrftoken")))
				{
					dcn.KA("header:name", "X-CSRF-Token");
					dcn.KA("header:value", "Fetch");
				}

				input.pK(new MetadataRequest(), dcn, this);
			}
			else
			{
				MetadataSchema schema = RequestHandlerBase.Z(input, dcn);

				//Ditto - previously, this was commented out entirely.
				AddTableRows(schema, dcm, dcr.AsConnection(), BaseUrl);

				//HACK - Up stream, this wasn't populated with the tested property. Patch in the fix.
				if (StringUtil.QL(dcr.GetConnectionProperty("_DetectedODataVersion")))
				{
					dcr.SetConnectionProperty("_DetectedODataVersion", "" + schema.j);
				}
			}
		}


		/// <summary>
		/// Add all possible tables to the EDMx Output Datarow
		/// </summary>
		/// <param name="schema"> an edmx structure encapsulating the directives we need to understand </param>
		/// <param name="output"> the pending datarow of requests from which we'll select data </param>
		public static void AddTableRows(MetadataSchema schema, IRequestContext output, DevOpsConnection connection, string baseUrl)
		{
			var columns = new ObjectDictionary();
			DefineTableColumns(columns);

			output.DA().UH(true);
			output.DA().Us(columns);

			foreach (SchemaGroup group in schema.dfy)
			{
				foreach (TableEntry table in group.P)
				{
					//skipping append of Choice of %footnote%
					var row = new ChangeList();

					row.Add((object) StringUtil.yG(connection.GetSchemaName(), output.DD("schemaname")));
					row.Add((object) connection.GetCatalogName());
					row.Add((object) table.Q); // name
					row.Add((object) table.Q); // title
					row.Add((object) (baseUrl + table.Q)); // href
					row.Add((object) (table.H ? "Singleton" : "EntitySet")); // kind
					row.Add((object) null); // contentType
					row.Add((object) "TABLE");

					output.DA().Ug(row);

					output.Dj();
				}
			}
		}

		/// <summary>
		/// Establish resource datarow columns and their default values
		/// </summary>
		/// <param name="resourceColumns"> a reference to the resource datarow column and index releationships </param>
		public static void DefineTableColumns(ObjectDictionary resourceColumns)
		{
			resourceColumns.G("BaseSchemaName".ToLower(), (object) 0);
			resourceColumns.G("BaseCatalogName".ToLower(), (object) 1);
			resourceColumns.G("TableName".ToLower(), (object) 2);
			resourceColumns.G("TableType".ToLower(), (object) 7);
			resourceColumns.G("other:TableRealName".ToLower(), (object) 3);
			resourceColumns.G("other:TableHref".ToLower(), (object) 4);
			resourceColumns.G("other:TableKind".ToLower(), (object) 5);
			resourceColumns.G("other:ContentType".ToLower(), (object) 6);
			resourceColumns.G("Description".ToLower(), (object) 8);
		}

		protected internal ItemList<string> TableNames = new ItemList<string>();
		private bool useSimpleNames = false;
		private bool columnsPending = true;
		protected internal string ContentType = "";
		protected internal ObjectDictionary ColumnMap = new ObjectDictionary();

		/// <summary>
		/// Append Resource columns to the overall column information
		/// </summary>
		protected internal virtual void InitializeColumns()
		{
			DefineTableColumns(ColumnMap);
		}

		/// <summary>
		/// Update datarow requests with resource data
		/// </summary>
		/// <param name="resource"> the current XML resource tag </param>
		public virtual void Dispatch(DataRow2 resource)
		{
			if (columnsPending)
			{
				InitializeColumns();
				dcm.DA().UH(true);
				dcm.DA().Us(ColumnMap);
				columnsPending = false;
			}

			//Update Content Type ONCE!
			if (StringUtil.QL(this.ContentType) && !StringUtil.QL(resource.Dz("contenttype")) && (StringUtil.QL(dcr.GetConnectionProperty("DataFormat")) || StringUtil.yr(dcr.GetConnectionProperty("DataFormat"), "AUTO")))
			{
				this.ContentType = resource.Dz("contenttype");
			}

			string kind = resource.Dz("kind");
			string name = resource.Dz("name");
			string title = resource.Dz("title");

			if (StringUtil.QL(title))
			{
				title = name;
			}

			if (!TableNames.Contains(title) && !StringUtil.QL(kind) && (kind.Equals("EntitySet") || kind.Equals("Singleton")))
			{
				var row = new ChangeList();
				dcm.DA().Ug(row);
				if (row.Capacity < 9)
				{
					row.Capacity = 9;
				}

				FillTableRow(row, resource, title, name);
				TableNames.Add(name);

				dcm.Dj();
			}

			// Save _odataserviceurl to the connection to ensure late-binding gets/sets work properly
			if (!StringUtil.QL(resource.Dz("_odataserviceurl")))
			{
				dcr.SetConnectionProperty("_odataserviceurl", resource.Dz("_odataserviceurl"));
			}

			RequestHandlerBase.y(dcy, dcr, resource);
		}

		/// <summary>
		/// Update datarow data to match XML document data
		/// </summary>
		/// <param name="row"> datarow data to be updated </param>
		/// <param name="resource"> xml element containing update information </param>
		/// <param name="title"> resource displayname </param>
		/// <param name="name"> resource true name (unseen) </param>
		protected internal virtual void FillTableRow(ChangeList row, DataRow2 resource, string title, string name)
		{
			row.Add((object) StringUtil.yG(dcr.GetSchemaName(), resource.Dz("schemaname")));
			row.Add((object) dcr.GetCatalogName());
			if (this.useSimpleNames)
			{
				row.Add((object) this.n(StringUtil.Qs(title))); // name or simpleName
			}
			else
			{
				row.Add((object) this.n(title));
			}

			row.Add((object) name);

			string href = resource.Dz("href");
			if (StringUtil.QL(href))
			{
				href = BaseUrl + StringUtil.QK(name);
			}

			row.Add((object) href);
			row.Add((object) resource.Dz("kind"));
			row.Add((object) this.ContentType); // contenttype
			row.Add((object) "TABLE");
			row.Add((object) resource.Dz("Description"));
		}
	}
}
