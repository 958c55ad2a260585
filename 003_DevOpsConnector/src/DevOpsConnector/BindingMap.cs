using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The cells of a pivot or grouping, keyed by the row of key values: sW puts, Yg gets.
	/// </summary>
	internal class BindingMap : CacheDictionary<CellKey, CellBinding> {
		internal BindingMap(object context) { }
		internal void sW(CellKey key, CellBinding binding) { Put(key, binding); }
		internal CellBinding Yg(CellKey key) { return Get(key); }
	}
}
