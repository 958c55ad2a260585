using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>A low-level component (compile-only: the adapters that reach it are never called in this part).</summary>
	internal class RIs {
			/// <summary>
			/// Both arguments are ignored and nothing is stored.
			/// </summary>
			internal RIs(cos210O.UBR p0, object p1) {
		}
		public void D(string p0) {
		}
		public void Dispose() {
		}
		public void E(bool p0) {
		}
		public void G() {
		}
		public void G(string p0) {
		}
		public void L(string p0) {
		}
		public void T(string p0) {
		}
		/// <summary>
		/// U and n() return null.
		/// </summary>
		public string U() {
			return default(string);
		}
		public void X(string p0) {
		}
		/// <summary>
		/// Each call returns a new empty list.
		/// </summary>
		public System.Collections.IList c() {
			return new System.Collections.ArrayList();
		}
		public void f(string p0) {
		}
		public string n() {
			return default(string);
		}
		public void n(bool p0) {
		}
		public void o(string p0) {
		}
		public void p(string p0) {
		}
		public void r(string p0) {
		}
		public void s(bool p0) {
		}
}
}
