/*
 * Produces column-metadata rows for one table. Process runs Initialize, which configures the base
 * command and reads the IncludeCustomFields connection property. It then runs Execute, which lets
 * the subclass's Prepare fill in request info and, when the flag is set, adds custom-field columns
 * read through a CacheSession. Execute then hands Url, ResultPath and Operation to OpSettings and
 * calls ApplyOpSettings. Last, GetApiVersion writes every entry of the shared Columns list to
 * Request as one row.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using EvdeFen.Sql;
namespace DevOpsConnector
{
	//----------------------------------------------------------------------------------
	//
	//
	internal abstract class ColumnMetadataHandler : AzureDevOpsCommand, IOperation, IResultSink, IQueryHandler
	{
		/// <summary>
		/// Filled by subclasses and by BuildColumnsJson, and read by GetApiVersion, which writes
		/// each entry, custom or not, as one row.
		/// </summary>
		protected internal ItemList<ColumnMetadata> Columns = new ItemList<ColumnMetadata>();
		protected internal bool IncludeCustomFields;
		public abstract void Prepare(); // Set request info.
		public abstract void Dispatch(DataRow2 o);

		public string GetNullText()
		{
			return null;
		}

		public virtual void Process(IRequestContext conn)
		{
			Initialize(conn); // Initialize common objects.
			Execute(); // Send a request to server.
		}

		public virtual void Initialize(IRequestContext connInfo)
		{
			Execute(connInfo);
			
			// Initialize has to run before Execute, because Execute reads IncludeCustomFields and
			// uses the Operation and ResultPath set here.
			string _includeCustomFields = Connection.GetConnectionProperty("IncludeCustomFields");
			IncludeCustomFields = StringUtil.yc(_includeCustomFields, true);
			this.Operation = "get";
			this.ResultPath = "/";
		}

		public virtual void Execute()
		{
			// Prepare runs first so subclass request info is in place before custom columns are
			// read and before ApplyOpSettings. GetApiVersion runs last so it sees every column.
			Prepare(); // Add specific info.
			if (IncludeCustomFields)
			{
				BuildColumnsJson(); // Add custom columns to the schema.
			}
			// Add common info.
			OpSettings.Gh(Url);
			OpSettings.w(ResultPath);
			OpSettings.P(this.Operation);

			ApplyOpSettings(TypeRegistry, Settings, this, OpSettings);
			GetApiVersion();
		}

		public virtual void BuildColumnsJson() 
		{
			// The lookup key is TableName in lower case, so an override of CreateColumnCollection
			// needs keys that match that form. With the base implementation the dictionary is
			// empty.
			ObjectDictionary customCols = CreateColumnCollection();

			string customs = (string) customCols.T(TableName.ToLower());

			if (!StringUtil.QL(customs))
			{
				// Any exception while reading custom-field metadata is caught and dropped, so
				// Execute carries on with the columns added before the failure.
				try
				{
					CacheSession adt = new CacheSession(Connection, null); // For custom fields metadata
					IList<DataRow2> t = adt.X(adt.k(customs));

					// Only rows with a non-null info:type that passes StringHelper.n against data
					// or input become columns. Each kept column is named from info:name and tied
					// to this table and the connection's schema and catalog names.
					foreach (DataRow2 m in t)
					{
						string type = m.Dz("info:type");
						if (type != null && (StringHelper.n(type, "data") || StringHelper.n(type, "input")))
						{
							ColumnMetadata cols = new ColumnMetadata(m.Dz("info:name"), TableName, Connection.GetSchemaName(), Connection.GetCatalogName());

							PopulateColumn(m, cols);
							Columns.Add(cols);
						}
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Copies the info:* and other:* attributes of one metadata row onto o, with the second
		/// argument of each StringUtil call (for example "string", -1 or "input") used alongside
		/// the attribute. It returns the same object it was given.
		/// </summary>
		public virtual ColumnMetadata PopulateColumn(DataRow2 c, ColumnMetadata o)
		{
			o.cxu = StringUtil.yc(c.Dz("info:iskey"), false);
			o.F = StringUtil.yG(c.Dz("info:datatype"), "string");
			o.A = StringUtil.yG(c.Dz("info:description"), "");
			o.W = StringUtil.yc(c.Dz("info:filterable"), false);
			o.R = StringUtil.yG(c.Dz("other:internalname"), "");
			o.cxy = StringUtil.yG(c.Dz("other:filtername"), "");
			o.cxz = StringUtil.yG(c.Dz("other:aggregate"), "");
			o.B = StringUtil.P(c.Dz("info:columnsize"), -1);
			o.r = StringUtil.yc(c.Dz("info:isreadonly"), false);
			o.n = StringUtil.yc(c.Dz("info:required"), false);
			o.C = StringUtil.yG(c.Dz("info:references"), "");
			o.g = StringUtil.yG(c.Dz("info:values"), "");
			o.cxv = StringUtil.yr(c.Dz("info:type"), "input");
			o.d = StringUtil.yG(c.Dz("info:precision"), "");
			o.cya = StringUtil.yG(c.Dz("info:scale"), "");

			string[] otherInfos = c.UV("other:*");
			for (int i = 0; i < otherInfos.Length; i++)
			{
				string key = otherInfos[i];
				o.y(key, c.Dz(key));
			}

			return o;
		}

		public virtual ObjectDictionary CreateColumnCollection()
		{
			return new ObjectDictionary();
		}
		/// <summary>
		/// Writes each column in Columns to Request as one row, ended by Request.Dj. First, the
		/// StringUtil.QL checks let a column take the handler's TableName and the connection's
		/// schema and catalog names. The entries of col.ka() follow the fixed fields under their
		/// own keys.
		/// </summary>
		public virtual void GetApiVersion() 
		{
			foreach (ColumnMetadata col in Columns)
			{
				if (StringUtil.QL(col.E()))
				{
					col.u(TableName);
				}
				if (StringUtil.QL(col.O()))
				{
					col.k(Connection.GetSchemaName());
				}
				if (StringUtil.QL(col.y()))
				{
					col.c(Connection.GetCatalogName());
				}

				Request.gl("TableName", col.E());
				Request.gl("BaseSchemaName", col.O());
				Request.gl("BaseCatalogName", col.y());
				Request.gl("IsKey", "" + col.q());
				Request.gl("IsReadOnly", "" + col.L());
				Request.gl("IsRequired", "" + col.a());
				Request.gl("IsHidden", "" + col.kf());
				Request.gl("ColumnName", col.T());
				Request.gl("DataTypeName", col.J());
				Request.gl("IsPseudoColumn", "" + col.S());
				Request.gl("other:internalname", col.v());
				Request.gl("other:filterable",  "" + col.Z());
				Request.gl("other:filtername", col.kr());
				Request.gl("other:aggregate", col.kk());
				Request.gl("Description", col.kW());
				Request.gl("Values", col.k());
				Request.gl("References", col.I());
				Request.gl("NumericPrecision", col.kL());
				Request.gl("NumericScale", col.kC());
				// ColumnSize is omitted at -1 or below; -1 is the value PopulateColumn passes
				// alongside info:columnsize.
				if (col.kq() > -1) {
				    Request.gl("ColumnSize", "" + col.kq());
				}
				Enumerator2 others = col.ka().X();
				while (others.Ur())
				{
					string key = (string) others.UY();
					Request.gl(key, (string) col.ka().T(key));
				}
				Request.Dj();
			}
		}

	}
}
