using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>Listener of a low-level component.</summary>
	internal interface UhP {
			void H(string p0);
		void H(string p0, string p1, string p2, bool p3);
		void M(string p0);
		void O(string p0);
		void O(int p0, string p1);
		void O(string p0, string p1, string p2, bool p3);
		/// <summary>
		/// The bool array is passed by reference, so the caller sees any item the listener changes.
		/// </summary>
		void P(byte[] p0, string p1, string p2, string p3, bool[] p4);
		void X(string p0);
}
}
