using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>A low-level component (compile-only: the adapters that reach it are never called in this part).</summary>
	internal class Ugj {
			/// <summary>
			/// Both arguments are ignored and nothing is stored.
			/// </summary>
			internal Ugj(cos210O.UBg p0, object p1) {
		}
		public void D(bool p0) {
		}
		public void Dispose() {
		}
		public void E(bool p0) {
		}
		public void H(bool p0) {
		}
		public void HD(byte[] p0) {
		}
		public void HO(bool p0) {
		}
		public void Hp(string p0) {
		}
		public void Hy(string p0) {
		}
		public void L(string p0) {
		}
		/// <summary>
		/// Returns a new empty ComponentEntries on every call.
		/// </summary>
		public ComponentEntries a() {
			return new ComponentEntries();
		}
		public void c(bool p0) {
		}
		/// <summary>
		/// Always returns null.
		/// </summary>
		public string m(string p0) {
			return default(string);
		}
		public void p(string p0) {
		}
		public void s(string p0) {
		}
		public void y(bool p0) {
		}
		public void z(bool p0) {
		}
}
}
