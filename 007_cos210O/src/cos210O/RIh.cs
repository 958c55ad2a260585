using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>A low-level component (compile-only: the adapters that reach it are never called in this part).</summary>
	internal class RIh {
			/// <summary>
			/// Both arguments are ignored and no state is kept.
			/// </summary>
			internal RIh(cos210O.UBU p0, object p1) {
		}
		public void Dispose() {
		}
		/// <summary>
		/// Every string getter returns null, not an empty string.
		/// </summary>
		public string GC() {
			return default(string);
		}
		public string GM() {
			return default(string);
		}
		public string Gd() {
			return default(string);
		}
		public string Gj() {
			return default(string);
		}
		public string Gq() {
			return default(string);
		}
		public string Gv() {
			return default(string);
		}
		public string Gx() {
			return default(string);
		}
		public void W(char[] p0, int p1, int p2) {
		}
		public void XE(string p0) {
		}
		public void Xa(bool p0) {
		}
		public void Xj(bool p0) {
		}
		public void Xw(bool p0) {
		}
		public bool b(string p0) {
			return false;
		}
		/// <summary>
		/// Each list getter returns a new empty list on every call, so adding to one changes
		/// nothing held here.
		/// </summary>
		public System.Collections.IList lE() {
			return new System.Collections.ArrayList();
		}
		public System.Collections.IList lb() {
			return new System.Collections.ArrayList();
		}
		public void lo() {
		}
		public System.Collections.IList lp() {
			return new System.Collections.ArrayList();
		}
		public string m(string p0) {
			return default(string);
		}
		public void o(string p0) {
		}
}
}
