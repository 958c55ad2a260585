/*
 * Wraps an RzR component. Its setters write either to the component or to the object returned by
 * its pL(), using the same pL() setter names as Uhc (Q, NJ, p, r, X, D, K). RPP errors from
 * component calls become UhY, while errors during construction are swallowed. Callbacks reach an
 * optional UhP listener through the virtual relays at the end.
 */
namespace cos210O
{
	using System;

	internal class Uhz : Rzh, n, IDisposable
	{
		public Uhz() : this((UhP) null)
		{
		}


		public Uhz(UhP esd) : this(esd, (object) null)
		{
		}

		private RzR P = null;

		private UhP fsr = null;

		/// <summary>
		/// The owner defaults to this. If creation fails, the RPP is swallowed and P stays null.
		/// </summary>
		public Uhz(UhP esd, object owner)
		{
			this.fsr = esd;
			try
			{
				this.P = new RzR(this, ((object) owner == null) ? this : owner);
				this.P.L("");
			}
			catch (RPP)
			{
			}
		}

		/// <summary>
		/// Clearing P makes a repeated call do nothing.
		/// </summary>
		public void Dispose()
		{
			if (this.P != null)
			{
				this.P.Dispose();
				this.P = null;
			}
		}




		public void T(string Entry)
		{
			try
			{
				this.P.a(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void s(int Entry)
		{
			try
			{
				this.P.D(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void U(string Entry)
		{
			try
			{
				this.P.Q(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void K(string Entry)
		{
			try
			{
				this.P.Ni(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void E(int Entry)
		{
			try
			{
				this.P.pL().Q(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void W(bool Entry)
		{
			try
			{
				this.P.pL().NJ(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void J(string Entry)
		{
			try
			{
				this.P.pL().p(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void G(int Entry)
		{
			try
			{
				this.P.pL().r(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void m(string Entry)
		{
			try
			{
				this.P.pL().X(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void c(int Entry)
		{
			try
			{
				this.P.pL().D(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void z(string Entry)
		{
			try
			{
				this.P.pL().K(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		/// <summary>
		/// The string is wrapped in a new RVW, so the component receives that object rather than
		/// the raw string.
		/// </summary>
		public void OT(string Entry)
		{
			try
			{
				this.P.hO(new RVW(Entry));
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void Os(string Entry)
		{
			try
			{
				this.P.NX(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public string OU(string propName)
		{
			string result;
			try
			{
				result = this.P.m(propName);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
			return result;
		}


		/// <summary>
		/// Calls the parameterless L, unlike the L("") call in the constructor. Failures surface as
		/// UhY.
		/// </summary>
		public void H()
		{
			try
			{
				this.P.L();
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		/// <summary>
		/// Each relay does nothing when no UhP listener was supplied.
		/// </summary>
		public virtual void hP(string state)
		{
			if (this.fsr != null)
			{
				this.fsr.O(state);
			}
		}


		public virtual void hR(string sName)
		{
			if (this.fsr != null)
			{
				this.fsr.H(sName);
			}
		}


		public virtual void BP(string sName, string sType, string sParams, bool bIsTable)
		{
			if (this.fsr != null)
			{
				this.fsr.O(sName, sType, sParams, bIsTable);
			}
		}


		public virtual void xl(int colNum, string val)
		{
			if (this.fsr != null)
			{
				this.fsr.O(colNum, val);
			}
		}


		public virtual void hO(string state)
		{
			if (this.fsr != null)
			{
				this.fsr.M(state);
			}
		}


		public virtual void A(byte[] buf, string Column, string Query, string Param, bool[] isChanged)
		{
			if (this.fsr != null)
			{
				this.fsr.P(buf, Column, Query, Param, isChanged);
			}
		}


		/// <summary>
		/// This single-string A forwards to X, while the five-argument A above forwards to P.
		/// </summary>
		public virtual void A(string state)
		{
			if (this.fsr != null)
			{
				this.fsr.X(state);
			}
		}


		public virtual void BR(string tableName, string colNames, string colValues, bool bIsTable)
		{
			if (this.fsr != null)
			{
				this.fsr.H(tableName, colNames, colValues, bIsTable);
			}
		}
	}
}
