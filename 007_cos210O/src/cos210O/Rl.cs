using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>Listener of a low-level component.</summary>
	internal interface Rl {
			/// <summary>
			/// Every callback returns void, so a listener cannot hand a value back through this
			/// interface.
			/// </summary>
			void M(int p0, string p1);
		void e(string p0, string p1, string p2, bool p3);
		void gA(string p0, string[] p1);
		void gB(string p0, string p1);
		void gC(string p0);
		void gO(string p0);
		void gP(string p0);
		void gR(string p0);
		void gg(string p0, string p1);
		void k(string p0);
		void l(string p0, string p1, string p2, bool p3);
		void t(string p0);
}
}
