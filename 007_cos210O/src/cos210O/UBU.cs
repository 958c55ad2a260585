/*
 * Wraps an RIh component the same way, with an optional Rl listener that W can replace after
 * construction. The component exposes three lists, each with a count method and index-based
 * getters: lb holds RIo items, lE holds RIt items, and lp holds RIY items. Setters and by-name
 * lookups rethrow RPP as UhY, while the plain getters pass straight through. Cm and CL both look
 * up a property by name, but CL does it through the component's RKn view. Callbacks raised by the
 * component reach the current listener through the virtual relays at the end.
 */
namespace cos210O
{
	using System;

	internal class UBU : RWg, IDisposable
	{
		public UBU() : this((Rl) null)
		{
		}


		public UBU(Rl esd) : this(esd, (object) null)
		{
		}

		private RIh I = null;

		private Rl Q = null;

		public UBU(Rl esd, object owner)
		{
			this.Q = esd;
			try
			{
				this.I = new RIh(this, ((object) owner == null) ? this : owner);
				this.I.Xw(true);
				this.I.Xj(true);
				this.I.Xa(true);
				this.I.XE("");
			}
			catch (RPP)
			{
			}
		}

		public void Dispose()
		{
			if (this.I != null)
			{
				this.I.Dispose();
				this.I = null;
			}
		}


		/// <summary>
		/// Callbacks raised after this call go to the new listener, and passing null silences them.
		/// </summary>
		public void W(Rl listener)
		{
			this.Q = listener;
		}


		public void D(bool Entry)
		{
			try
			{
				this.I.Xw(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		/// <summary>
		/// Count of the lb() list used by r and U.
		/// </summary>
		public int n()
		{
			int result = this.I.lb().Count;
			return result;
		}


		public string r(int i)
		{
			string result = ((RIo) this.I.lb()[i]).X();
			return result;
		}


		public string U(int i)
		{
			string result = ((RIo) this.I.lb()[i]).H();
			return result;
		}


		public void K(bool Entry)
		{
			try
			{
				this.I.Xa(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		/// <summary>
		/// Count of the lE() list used by m, L, v and J.
		/// </summary>
		public int p()
		{
			int result = this.I.lE().Count;
			return result;
		}


		public string m(int i)
		{
			string result = ((RIt) this.I.lE()[i]).n();
			return result;
		}


		public string L(int i)
		{
			string result = ((RIt) this.I.lE()[i]).p();
			return result;
		}


		public string v(int i)
		{
			string result = ((RIt) this.I.lE()[i]).T();
			return result;
		}


		public string J(int i)
		{
			string result = ((RIt) this.I.lE()[i]).L();
			return result;
		}


		/// <summary>
		/// Count of the lp() list used by CW, CD, Cr and CU.
		/// </summary>
		public int T()
		{
			int result = this.I.lp().Count;
			return result;
		}


		public string CW(int i)
		{
			string result = ((RIY) this.I.lp()[i]).T();
			return result;
		}


		public string CD(int i)
		{
			string result = ((RIY) this.I.lp()[i]).y();
			return result;
		}


		public string Cr(int i)
		{
			string result = ((RIY) this.I.lp()[i]).H();
			return result;
		}


		public string CU(int i)
		{
			string result = ((RIY) this.I.lp()[i]).W();
			return result;
		}


		public string L()
		{
			string result = this.I.Gj();
			return result;
		}


		public string G()
		{
			string result = this.I.Gd();
			return result;
		}


		public string s()
		{
			string result = this.I.GC();
			return result;
		}


		public string E()
		{
			string result = this.I.Gv();
			return result;
		}


		public void CK(string Entry)
		{
			try
			{
				this.I.XE(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public string o()
		{
			string result = this.I.GM();
			return result;
		}


		public string f()
		{
			string result = this.I.Gx();
			return result;
		}


		public string D()
		{
			string result = this.I.Gq();
			return result;
		}


		/// <summary>
		/// off and len are passed through with no range check at this level.
		/// </summary>
		public void W(char[] cbuf, int off, int len)
		{
			try
			{
				this.I.W(cbuf, off, len);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public string Cm(string propName)
		{
			string result;
			try
			{
				result = this.I.m(propName);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
			return result;
		}


		/// <summary>
		/// Same lookup as Cm, but made through the RKn view, which selects that type's m.
		/// </summary>
		public string CL(string propName)
		{
			string result;
			try
			{
				result = ((RKn) this.I).m(propName);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
			return result;
		}


		public bool Cv(string propName)
		{
			bool result;
			try
			{
				result = this.I.b(propName);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
			return result;
		}


		public void CJ(string data)
		{
			try
			{
				this.I.o(data);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void X()
		{
			try
			{
				this.I.lo();
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		/// <summary>
		/// Each relay forwards to the current listener and drops the event when Q is null.
		/// </summary>
		public virtual void kj(string name)
		{
			if (this.Q != null)
			{
				this.Q.t(name);
			}
		}


		public virtual void kZ(string connStr)
		{
			if (this.Q != null)
			{
				this.Q.gC(connStr);
			}
		}


		public virtual void gZ(string id, string type, string message, bool details)
		{
			if (this.Q != null)
			{
				this.Q.l(id, type, message, details);
			}
		}


		public virtual void uA(string status)
		{
			if (this.Q != null)
			{
				this.Q.gP(status);
			}
		}


		public virtual void Oe(int index, string val)
		{
			if (this.Q != null)
			{
				this.Q.M(index, val);
			}
		}


		public virtual void Ot(string column, string[] vals)
		{
			if (this.Q != null)
			{
				this.Q.gA(column, vals);
			}
		}


		public virtual void ug(string tableName)
		{
			if (this.Q != null)
			{
				this.Q.k(tableName);
			}
		}


		public virtual void uB(string status)
		{
			if (this.Q != null)
			{
				this.Q.gR(status);
			}
		}


		public virtual void ul(string parameterInfo)
		{
			if (this.Q != null)
			{
				this.Q.gO(parameterInfo);
			}
		}


		public virtual void Ow(string pname, string val)
		{
			if (this.Q != null)
			{
				this.Q.gg(pname, val);
			}
		}


		public virtual void BA(string param, string modeToken, string operatorToken, bool paramName)
		{
			if (this.Q != null)
			{
				this.Q.e(param, modeToken, operatorToken, paramName);
			}
		}


		public virtual void Ok(string column, string value)
		{
			if (this.Q != null)
			{
				this.Q.gB(column, value);
			}
		}
	}
}
