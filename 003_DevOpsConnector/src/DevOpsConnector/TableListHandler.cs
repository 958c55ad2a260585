/*
 * Lists tables as result rows, but only when ColumnLister.dU accepts the request. Process runs
 * Initialize, then RunQuery, where the subclass's CollectTables fills Tables before the operation
 * settings are applied. It then runs PublishTables, which writes one row per table and ends each
 * row with Request.Dj.
 */
namespace DevOpsConnector
{
	//----------------------------------------------------------------------------------
	//
	//
	internal abstract class TableListHandler : AzureDevOpsCommand, IOperation, IResultSink
	{
		protected internal ItemList<FieldDescriptor> Tables = new ItemList<FieldDescriptor>();
		public abstract void CollectTables(); // Set request info.
		public abstract void Dispatch(DataRow2 x);

		public virtual void Process(IRequestContext conn)
		{
			bool tablesRequested = ColumnLister.dU(conn);
			if (!tablesRequested)
			{
				return;
			}
			Initialize(conn); // Initialize common objects.
			this.RunQuery(); // Send a request to server.
			PublishTables(); // Process
		}

		public virtual void Initialize(IRequestContext info)
		{
			Execute(info);
			this.Operation = "get";
			this.ResultPath = "/";
		}

		public virtual void RunQuery()
		{
			CollectTables(); // Add specific info.
			// Add common info.
			OpSettings.Gh(Url);
			OpSettings.w(ResultPath);
			OpSettings.P(this.Operation);

			ApplyOpSettings(TypeRegistry, Settings, this, OpSettings);
		}

		public virtual void PublishTables()
		{
			// GetValue becomes BaseCatalogName, GetAlias becomes BaseSchemaName and GetQualifier
			// becomes Description, and TableType is fixed to TABLE. Alias and value are first
			// filled from the connection's schema and catalog names under the StringUtil.QL
			// checks. GetMap entries follow under their own keys.
			foreach (FieldDescriptor table in Tables)
			{
				if (StringUtil.QL(table.GetAlias()))
				{
					table.SetAlias(Connection.GetSchemaName());
				}
				if (StringUtil.QL(table.GetValue()))
				{
					table.SetValue(Connection.GetCatalogName());
				}

				Request.gl("BaseCatalogName", table.GetValue());
				Request.gl("BaseSchemaName", table.GetAlias());
				Request.gl("TableName", table.GetName());
				Request.gl("Description", table.GetQualifier());
				Request.gl("TableType", "TABLE");
				Enumerator2 others = table.GetMap().X();
				while (others.Ur())
				{
					string key = (string) others.UY();
					Request.gl(key, (string) table.GetMap().T(key));
				}
				Request.Dj();
			}
		}

		public string GetNullText()
		{
			return null;
		}
	}

}
