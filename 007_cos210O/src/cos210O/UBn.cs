using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>Listener of a low-level component.</summary>
	internal interface UBn {
			/// <summary>
			/// Only overloads of H and O, and all return nothing.
			/// </summary>
			void H(string p0, string p1, string p2, byte[] p3);
		void O(int p0, string p1);
		void O(string p0, string p1, string p2, string p3);
}
}
