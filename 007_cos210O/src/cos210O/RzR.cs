using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>A low-level component (compile-only: the adapters that reach it are never called in this part).</summary>
	internal class RzR {
			internal RzR(cos210O.Uhz p0, object p1) {
		}
		public void D(int p0) {
		}
		public void Dispose() {
		}
		public void L() {
		}
		public void L(string p0) {
		}
		public void NX(string p0) {
		}
		public void Ni(string p0) {
		}
		public void Q(string p0) {
		}
		public void a(string p0) {
		}
		public void hO(cos210O.RVW p0) {
		}
		public string m(string p0) {
			return default(string);
		}
		public ComponentEntries pL() {
			return new ComponentEntries();
		}
}
}
