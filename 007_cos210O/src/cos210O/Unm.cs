using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>A low-level component (compile-only: the adapters that reach it are never called in this part).</summary>
	internal class Unm : RzB {
		public void G(string p0) {
		}
			/// <summary>
			/// Both arguments are ignored and the class keeps no state.
			/// </summary>
			internal Unm(cos210O.Uhc p0, object p1) {
		}
		public void D(int p0) {
		}
		public void DD(string p0) {
		}
		public void DU(int p0) {
		}
		public void DY(string p0) {
		}
		public void Dispose() {
		}
		public void Dj(string p0) {
		}
		public void EU(int p0) {
		}
		public ComponentEntries IE() {
			return new ComponentEntries();
		}
		public void T(int p0) {
		}
		public void a(string p0) {
		}
		/// <summary>
		/// b and mG return null. IE and pL return a new empty ComponentEntries on every call.
		/// </summary>
		public byte[] b() {
			return default(byte[]);
		}
		public void i(string p0) {
		}
		public void kB(int p0) {
		}
		public string mG() {
			return default(string);
		}
		public void n(byte[] p0) {
		}
		public ComponentEntries pL() {
			return new ComponentEntries();
		}
		public void s(bool p0) {
		}
		public void s(string p0) {
		}
}
}
