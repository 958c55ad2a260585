using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// One column of a listing the part builds itself (view columns, custom fields) before it is
	/// written out as a sys_tablecolumns row: the settings read from a script's info (fields set
	/// directly), the table it belongs to, and its other:* settings (ka).
	/// </summary>
	internal class ColumnMetadata {
		private readonly string name;
		private string table;
		private string schema;
		private string catalog;
		private bool hidden;
		private readonly ObjectDictionary others = new ObjectDictionary();

		// key, data type, description, filterable, internal name, filter name, aggregate path
		public bool cxu;
		public string F = "string";
		public string A = "";
		public bool W;
		public string R = "";
		public string cxy = "";
		public string cxz = "";
		// size (-1 none), read-only, required, references, values, pseudo column (an input), precision, scale
		public int B = -1;
		public bool r;
		public bool n;
		public string C = "";
		public string g = "";
		public bool cxv;
		public string d = "";
		public string cya = "";

		public ColumnMetadata(string name, string table, string schema, string catalog) {
			this.name = name;
			this.table = table;
			this.schema = schema;
			this.catalog = catalog;
		}

		public ColumnMetadata(bool isKey, string name, string dataType, string internalName, bool filterable, string filterName, string description) {
			this.name = name;
			cxu = isKey;
			F = dataType;
			R = internalName;
			W = filterable;
			cxy = filterName;
			A = description;
		}

		public string T() { return name; }
		public string E() { return table; }
		public void u(string value) { table = value; }
		public string O() { return schema; }
		public void k(string value) { schema = value; }
		public string y() { return catalog; }
		public void c(string value) { catalog = value; }
		public void y(string key, string value) { others.Put(key, value); }
		public ObjectDictionary ka() { return others; }

		public bool q() { return cxu; }
		public bool L() { return r; }
		public bool a() { return n; }
		public bool kf() { return hidden; }
		public string J() { return F; }
		public bool S() { return cxv; }
		public string v() { return R; }
		public bool Z() { return W; }
		public string kr() { return cxy; }
		public string kk() { return cxz; }
		public string kW() { return A; }
		public string k() { return g; }
		public string I() { return C; }
		public string kL() { return d; }
		public string kC() { return cya; }
		public int kq() { return B; }
	}
}
