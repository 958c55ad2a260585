using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>Listener of a low-level component.</summary>
	internal interface gBq {
			void A(string p0, string p1, string p2, long p3, string p4, string p5, string p6, string p7, string p8, bool p9, bool p10);
		void B(int p0, string p1, string p2, long p3, string p4, string p5, string p6);
		void BC(int p0, string p1, string p2);
		/// <summary>
		/// The bool arrays in Be and F pass by reference, so the caller sees a listener's changes
		/// to their items.
		/// </summary>
		void Be(int p0, int p1, bool[] p2);
		void F(byte[] p0, string p1, string p2, string p3, bool[] p4);
		void PV(int p0);
		void Pk(int p0);
		void Pu(string p0);
		void gC(string p0, string p1, string p2, string p3);
		void gP(int p0, long p1, long p2, int p3);
		void gR(int p0, long p1, int p2, byte[] p3);
		void lI(string p0, string p1);
		void lV(string p0, string p1);
		void lh(string p0, string p1);
		void lu(int p0, string p1);
}
}
