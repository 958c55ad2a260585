using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// An ordered list of metadata records (columns, tables, indexes, parameters...) that can also
	/// be read by name. Each kind of record gives its name (pz), its fields (xl), its order (xU) and
	/// its errors (pf, pm); collections override those members under either of their two names
	/// (pz or GetParameterKey, xl or GetFieldValue, xU or CompareParameters, xA or ExtraInfoAt...).
	/// </summary>
	internal class ColumnInfoMap<TInfo> where TInfo : class, IExtraInfo {
		protected internal ItemList<TInfo> x = new ItemList<TInfo>();

		/// <summary>The items, for the calls that convert them (n gives an array).</summary>
		protected internal ItemList<TInfo> ListConverter { get { return x; } }

		public ColumnInfoMap(TInfo[] items) {
			u(items);
		}

		public int y() {
			return x.GetCount();
		}

		public ItemList<TInfo> X() {
			return x;
		}

		public void h(TInfo item) {
			x.Add(item);
		}

		public void u(TInfo[] items) {
			if (items == null) return;
			foreach (TInfo item in items) x.Add(item);
		}

		public void X(ColumnInfoMap<TInfo> other) {
			for (int i = 0; i < other.y(); i++) x.Add(other.R(i));
		}

		/// <summary>
		/// The record at the index; an index out of range raises the collection's error.
		/// </summary>
		public TInfo R(int index) {
			if (index < 0 || index >= x.GetCount()) {
				pf(index);
				return null;
			}
			return x.ItemAt(index);
		}

		/// <summary>
		/// The record of that name (ignoring case); a missing name raises the collection's error.
		/// </summary>
		public TInfo b(string name) {
			int index = IndexOfName(name);
			if (index < 0) {
				pm(name);
				return null;
			}
			return x.ItemAt(index);
		}

		public bool P(string name) {
			return IndexOfName(name) >= 0;
		}

		public bool ContainsKey(string name) {
			return IndexOfName(name) >= 0;
		}

		/// <summary>
		/// Compares two names ignoring case; null sorts first.
		/// </summary>
		public int P(string a, string b) {
			return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
		}

		protected int IndexOfName(string name) {
			for (int i = 0; i < x.GetCount(); i++) {
				if (string.Equals(pz(x.ItemAt(i)), name, StringComparison.OrdinalIgnoreCase)) return i;
			}
			return -1;
		}

		/// <summary>
		/// Keeps only the records every filter accepts.
		/// </summary>
		public void T(ItemList<MetadataFilter> filters) {
			ItemList<TInfo> kept = new ItemList<TInfo>();
			for (int i = 0; i < x.GetCount(); i++) {
				TInfo item = x.ItemAt(i);
				bool accepted = true;
				for (int j = 0; j < filters.GetCount() && accepted; j++) {
					MetadataFilter filter = filters.ItemAt(j);
					accepted = f(item, filter.Kind, filter.Value, filter.Field);
				}
				if (accepted) kept.Add(item);
			}
			x = kept;
		}

		/// <summary>
		/// The records, in order.
		/// </summary>
		public TInfo[] T() {
			return x.ToArray();
		}

		/// <summary>
		/// Sorts the records in the collection's order (xU).
		/// </summary>
		public void F() {
			x.Sort((a, e) => xU(a, e));
		}

		/// <summary>
		/// Whether the record passes one filter: kind 0 passes everything, 1 compares the field
		/// with the value ignoring case, 2 matches it against a LIKE pattern, 6 compares it exactly.
		/// </summary>
		protected internal virtual bool f(TInfo a, int e, string g, string i) {
			string actual = xl(a, i);
			switch (e) {
				case 0: return true;
				case 1: return string.Equals(actual, g, StringComparison.OrdinalIgnoreCase);
				case 2: return actual != null && Like(actual, g);
				case 6: return string.Equals(actual, g, StringComparison.Ordinal);
				default: return true;
			}
		}

		private static bool Like(string value, string pattern) {
			string regex = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
			return System.Text.RegularExpressions.Regex.IsMatch(value, regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
		}

		public virtual int xU(TInfo a, TInfo e) {
			return CompareParameters(a, e);
		}

		public virtual int CompareParameters(TInfo first, TInfo second) {
			return P(pz(first), pz(second));
		}

		protected internal virtual string xl(TInfo a, string e) {
			return GetFieldValue(a, e);
		}

		protected internal virtual string GetFieldValue(TInfo parameter, string field) {
			return pz(parameter);
		}

		protected internal virtual string pz(TInfo a) {
			return GetParameterKey(a);
		}

		protected internal virtual string GetParameterKey(TInfo parameter) {
			return parameter == null ? null : parameter.GetExtraInfo("name");
		}

		protected internal virtual void pf(int a) {
			ThrowInvalidIndex(a);
		}

		protected internal virtual void ThrowInvalidIndex(int index) {
			throw new DataAccessException("SqlException", MessageFormatter.F("Invalid index [{0}].", index));
		}

		protected internal virtual void pm(string a) {
			ThrowInvalidName(a);
		}

		protected internal virtual void ThrowInvalidName(string name) {
			throw new DataAccessException("SqlException", MessageFormatter.F("Invalid name '{0}'", name));
		}

		public virtual string xA(int a, string e) {
			return ExtraInfoAt(a, e);
		}

		public virtual string ExtraInfoAt(int index, string key) {
			return R(index).GetExtraInfo(key);
		}

		public virtual string xA(string a, string e) {
			return ExtraInfoByName(a, e);
		}

		public virtual string ExtraInfoByName(string name, string key) {
			return b(name).GetExtraInfo(key);
		}

		public virtual string[] xN(int a, string e) {
			return ExtraInfoNamesAt(a, e);
		}

		public virtual string[] ExtraInfoNamesAt(int index, string key) {
			return R(index).ListExtraInfoNames();
		}

		public virtual string[] pC(string a) {
			return ExtraInfoNamesByName(a);
		}

		public virtual string[] ExtraInfoNamesByName(string name) {
			return b(name).ListExtraInfoNames();
		}
		internal dynamic E(int a0, EvdeFen.Sql.TableInfo a1) { throw new NotImplementedException("ColumnInfoMap.E"); }
	}
}
