using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The base of the operations that talk to the service: L binds the request (dcm), its
	/// connection (dcr) and its settings row (dcn); dco holds the feed URL the operation reads;
	/// the flags say what the current pass does.
	/// </summary>
	internal class RequestHandlerBase {
		protected internal IRequestContext dcm;
		protected internal DataConnection dcr;
		protected internal DataRow2 dcn;
		protected internal string dco;
		protected internal bool dcy;
		protected internal bool ded;
		protected internal bool e;
		protected internal bool i;
		// The query's columns go out as $select; a count-only read or an $apply clears it.
		protected internal bool p = true;
		protected internal bool H;
		protected internal bool N;
		protected internal bool D;

		/// <summary>
		/// Binds the operation to the request it runs in: the context, the connection the request
		/// carries, and the input row as the settings.
		/// </summary>
		public virtual void L(IRequestContext context) {
			dcm = context;
			dcr = (DataConnection)context.Di("connection");
			dcn = context.DU();
		}
		internal dynamic M(params object[] args) { throw new NotImplementedException("RequestHandlerBase.M"); }

		/// <summary>
		/// The OData version the handler speaks (dcs), 4 when none is set.
		/// </summary>
		internal double M() {
			return StringUtil.QL(dcs) ? 4 : double.Parse(dcs, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The record of the table (or view) a query names, with its other:* settings.
		/// </summary>
		internal static TableInfo q(DataConnection connection, IRequestContext context, DataRow2 settings, string schema, string tableName, bool required) {
			return ColumnLister.GetTableInfo(context, tableName, required);
		}

		/// <summary>
		/// The schema of a table: the one the statement names, else the connection's.
		/// </summary>
		internal static string d(DataConnection connection, DataRow2 settings, SqlTable table) {
			return StringUtil.yG(table == null ? null : table.GetSchema(), connection.GetSchemaName());
		}

		internal static string d(DataConnection connection, DataRow2 settings) {
			return connection.GetSchemaName();
		}

		/// <summary>
		/// The $metadata document of the service at the settings' url, read by a MetadataLoader.
		/// </summary>
		internal static MetadataSchema Z(IRequestContext context, DataRow2 settings) {
			MetadataLoader loader = new MetadataLoader();
			context.gi(loader, settings);
			return loader.R();
		}

		/// <summary>
		/// How date-time values are written in the feed: q the time zone (none: as given), R and n
		/// what goes before and after a date-time literal (datetime'...' before OData 4).
		/// </summary>
		protected internal string q() { return null; }
		protected internal string R() { return M() < 4 ? "datetime'" : ""; }
		protected internal string n() { return M() < 4 ? "'" : ""; }

		/// <summary>
		/// The name of a column in the feed: its other:internalname, else its own name.
		/// </summary>
		protected internal static string v(ColumnInfo column) {
			return StringUtil.yG(column.GetExtraInfo("other:internalname"), column.GetColumnName());
		}

		/// <summary>
		/// Whether the column holds the parent's key of a navigation view.
		/// </summary>
		protected internal static bool w(ColumnInfo column) {
			return StringUtil.yc(column.GetExtraInfo("other:isparentid"), false);
		}

		/// <summary>
		/// The request headers of the OData version the handler sends (dcs) and accepts (dcx).
		/// </summary>
		protected internal void k(DataRow2 settings) {
			if (!StringUtil.QL(dcs)) {
				settings.KA("header:name", "OData-Version");
				settings.KA("header:value", dcs);
			}
			if (!StringUtil.QL(dcx)) {
				settings.KA("header:name", "OData-MaxVersion");
				settings.KA("header:value", dcx);
			}
		}

		/// <summary>
		/// Settings a table adds to its read; the Analytics entity sets add none.
		/// </summary>
		protected internal void J(DataRow2 settings, TableInfo table) {
		}

		/// <summary>
		/// Writes one feed row as a result row: each column from its path in the feed (a key
		/// value taken from the query's criteria where the feed has none), pushed unless the
		/// query's row limit is already reached.
		/// </summary>
		protected internal void B(DataRow2 row, bool first, CacheDictionary<string, string> columns, string navigationPath, string pageMarker, int rowCount, bool writeMarker, int rowLimit, CacheDictionary<string, string> keyValues, ItemList<string> dateTimeColumns) {
			if (rowLimit > 0 && rowCount > rowLimit) {
				return;
			}
			dcm.SkipRow();
			foreach (string name in columns.Keys) {
				string value = row.Dz(columns.Get(name));
				if (value == null && keyValues.ContainsKey(name)) {
					value = keyValues.Get(name);
				}
				if (value != null) {
					dcm.gl(name, value);
				}
			}
			dcm.Dj();
		}
		internal static dynamic Z(params object[] args) { throw new NotImplementedException("RequestHandlerBase.Z"); }
		internal static dynamic d(params object[] args) { throw new NotImplementedException("RequestHandlerBase.d"); }
		internal static dynamic fA(params object[] args) { throw new NotImplementedException("RequestHandlerBase.fA"); }
		protected internal dynamic r { get; set; }
		// The OData protocol versions the handlers send (DataServiceVersion, MaxDataServiceVersion).
		protected internal string dcs;
		protected internal string dcx;
		internal static dynamic y(params object[] args) { throw new NotImplementedException("RequestHandlerBase.y"); }
		protected internal dynamic G(params object[] args) { throw new NotImplementedException("RequestHandlerBase.G"); }
		protected internal dynamic O(params object[] args) { throw new NotImplementedException("RequestHandlerBase.O"); }
		protected internal dynamic R(params object[] args) { throw new NotImplementedException("RequestHandlerBase.R"); }
		protected internal dynamic g(params object[] args) { throw new NotImplementedException("RequestHandlerBase.g"); }
		/// <summary>
		/// Each column by name with the path of its value in a feed row (its feed name).
		/// </summary>
		protected internal CacheDictionary<string, string> L(ColumnInfo[] columns, bool isNavigation, bool hasExpand) {
			CacheDictionary<string, string> paths = new CacheDictionary<string, string>();
			foreach (ColumnInfo column in columns) {
				paths.c(column.GetColumnName(), v(column));
			}
			return paths;
		}
		protected internal string h() { throw new NotImplementedException("RequestHandlerBase.h"); }
		protected internal dynamic k(params object[] args) { throw new NotImplementedException("RequestHandlerBase.k"); }
		protected internal dynamic m(params object[] args) { throw new NotImplementedException("RequestHandlerBase.m"); }
		protected internal dynamic J(params object[] args) { throw new NotImplementedException("RequestHandlerBase.J"); }
		protected internal dynamic P(params object[] args) { throw new NotImplementedException("RequestHandlerBase.P"); }
		protected internal static dynamic q(params object[] args) { throw new NotImplementedException("RequestHandlerBase.q"); }
		protected internal dynamic s(params object[] args) { throw new NotImplementedException("RequestHandlerBase.s"); }
		protected internal dynamic n(params object[] args) { throw new NotImplementedException("RequestHandlerBase.n"); }
		protected internal dynamic B(params object[] args) { throw new NotImplementedException("RequestHandlerBase.B"); }
		/// <summary>
		/// The Edm type of the engine's type number (a key's type in the feed).
		/// </summary>
		protected internal string E(int dataType) {
			switch (dataType) {
				case 1: return "Edm.Binary";
				case 2: return "Edm.Byte";
				case 3: return "Edm.Boolean";
				case 5: return "Edm.Date";
				case 6: return "Edm.DateTimeOffset";
				case 7: return "Edm.Decimal";
				case 8: return "Edm.Double";
				case 9: return "Edm.Guid";
				case 10: return "Edm.Int16";
				case 11: return "Edm.Int32";
				case 12: return "Edm.Int64";
				case 15: return "Edm.Single";
				case 17: return "Edm.TimeOfDay";
				default: return "Edm.String";
			}
		}
		protected internal dynamic v(params object[] args) { throw new NotImplementedException("RequestHandlerBase.v"); }
		protected internal static dynamic w(params object[] args) { throw new NotImplementedException("RequestHandlerBase.w"); }
		protected internal dynamic Y(params object[] args) { throw new NotImplementedException("RequestHandlerBase.Y"); }
	}
}
