using System;
using System.Data;
using System.Data.Common;

namespace dcp210L {
	/// <summary>
	/// Base of AccessParameter: holds the parameter's fields, which the public properties of the
	/// derived class read and write through the short accessors below.
	/// </summary>
	public abstract class Hv : DbParameter {
		internal string v;
		internal object asx;
		internal string h;
		internal bool Y;
		internal DataRowVersion A;
		internal ParameterDirection f;
		internal DbType asv;
		internal bool D;
		internal int L;
		bool nullMapping;

		/// <summary>A name that starts with @, : or ? names a parameter.</summary>
		internal static bool G(string name) {
			return !string.IsNullOrEmpty(name) && (name[0] == '@' || name[0] == ':' || name[0] == '?');
		}

		internal DbType U() { return asv; }
		internal void i(DbType value) { asv = value; D = true; }
		internal ParameterDirection n() { return f; }
		internal void p(ParameterDirection value) { f = value; }
		internal bool d() { return Y; }
		internal void o(bool value) { Y = value; }
		internal string p() { return v; }
		internal string o() { return v; }
		internal void w(string value) { v = value; }
		internal int Q() { return L; }
		internal void F(int value) { L = value; }
		internal string F() { return h; }
		internal void l(string value) { h = value; }
		internal bool t() { return nullMapping; }
		internal void M(bool value) { nullMapping = value; }
		internal DataRowVersion K() { return A; }
		internal void y(DataRowVersion value) { A = value; }
		internal object s() { return asx; }
		internal void X(object value) { asx = value; }

		public override void ResetDbType() {
			asv = DbType.Object;
			D = false;
		}
	}
}
