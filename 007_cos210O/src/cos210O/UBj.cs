using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>Listener of a low-level component.</summary>
	internal interface UBj {
			/// <summary>
			/// Overloads share names and differ only by parameters, so an implementer must supply
			/// each one.
			/// </summary>
			void D(string p0);
		void H(string p0);
		void H(string p0, string[] p1);
		void H(string p0, string p1, string p2, bool p3);
		void M(string p0);
		void M(string p0, string p1);
		void O(string p0);
		void O(int p0, string p1);
		void O(string p0, string p1, string p2, bool p3);
		void X(string p0);
		void X(string p0, string p1);
		void p(string p0);
		void t(string p0);
}
}
