using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// What a request keeps between its pages, by name: se reads (null when absent), pD and Put
	/// store, sQ removes one, ClearAll removes all.
	/// </summary>
	internal class StateStore {
		private readonly ObjectDictionary values = new ObjectDictionary();

		public object se(string name) { return values.Get(name); }
		public void pD(string name, object value) { values.Put(name, value); }
		public void Put(string name, object value) { values.Put(name, value); }
		public void sQ(string name) { values.Remove(name); }
		public void ClearAll() { values.Clear(); }
	}
}
