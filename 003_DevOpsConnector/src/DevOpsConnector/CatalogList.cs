using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Catalogs by name; F gives the index of a name (ignoring case), or -1.
	/// </summary>
	internal class CatalogList : ColumnInfoMap<CatalogInfo> {
		public CatalogList() : base(new CatalogInfo[0]) {
		}

		public CatalogList(CatalogInfo[] catalogs) : base(catalogs) {
		}

		public int F(string name) {
			return IndexOfName(name);
		}

		public new CatalogInfo[] X() {
			return x.ToArray();
		}

		protected internal override string pz(CatalogInfo a) {
			return a.GetCatalogName();
		}
	}
}
