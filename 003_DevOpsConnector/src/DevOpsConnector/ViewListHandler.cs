/*
 * Lists views with the same flow as TableListHandler. Process stops unless ColumnLister.dh accepts
 * the request, then runs Initialize, Execute (Prepare plus the operation settings) and
 * PublishViews, which writes one row per entry in Views.
 */
using System.Collections.Generic;

namespace DevOpsConnector
{
	//----------------------------------------------------------------------------------
	//
	//
	internal abstract class ViewListHandler : AzureDevOpsCommand, IOperation, IResultSink, IQueryHandler
	{
		protected internal IList<FieldDescriptor> Views = new ItemList<FieldDescriptor>();
		public abstract void Prepare();
		public abstract void Dispatch(DataRow2 p0);

		public virtual void Process(IRequestContext conn)
		{
			bool viewsRequested = ColumnLister.dh(conn);
			if (!viewsRequested)
			{
				return;
			}
			this.Initialize(conn); // Initialize common objects.
			Execute(); // Send a request to server.
			this.PublishViews(); // Process
		}

		public virtual void Initialize(IRequestContext info)
		{
			Execute(info);
			this.Operation = "get";
			this.ResultPath = "/";
		}

		public virtual void Execute()
		{
			Prepare(); // Add specific info.
			// Add common info.
			OpSettings.Gh(Url);
			OpSettings.w(ResultPath);
			OpSettings.P(this.Operation);

			ApplyOpSettings(TypeRegistry, Settings, this, OpSettings);
		}

		public string GetNullText()
		{
			return null;
		}

		public virtual void PublishViews()
		{
			// Rows use the same field mapping as table rows, including the schema and catalog
			// fill-in under the StringUtil.QL checks, but with TableType set to VIEW.
			foreach (FieldDescriptor table in Views)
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
				Request.gl("TableType", "VIEW");
				Enumerator2 others = table.GetMap().X();
				while (others.Ur())
				{
					string key = (string) others.UY();
					Request.gl(key, (string) table.GetMap().T(key));
				}
				Request.Dj();
			}
		}

	}
}
