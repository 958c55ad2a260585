/*
 * Wraps an Unm component held in P. The constructor sets its defaults, including a region string
 * and 60 for kB. Instance methods forward settings to the component itself, to the object returned
 * by IE(), or to the object returned by pL(). Several setters take an option name, match it
 * case-insensitively and pass the matching integer code to a numeric setter; null or unknown names
 * raise RPP. RPP from these calls is rethrown as UhY. The virtual methods at the end relay the
 * component's callbacks to an optional gBq listener.
 */
namespace cos210O
{
	using System;

	internal partial class Uhc : UnV, Rzf, n, IDisposable
	{
		public Uhc() : this((gBq) null)
		{
		}


		public Uhc(gBq esd) : this(esd, (object) null)
		{
		}

		private gBq fsq = null;

		/// <summary>
		/// P and fsq are reset before use, and the owner defaults to this. An RPP during setup is
		/// swallowed, which leaves the remaining defaults unset and can leave P null.
		/// </summary>
		public Uhc(gBq esd, object owner)
		{
			this.P = null;
			this.fsq = null;
			this.fsq = esd;
			try
			{
				this.P = new Unm(this, ((object) owner == null) ? this : owner);
				this.P.a("");
				this.P.D(0);
				this.P.i("");
				this.P.T(0);
				this.P.EU(0);
				((RzB) this.P).G("");
				this.P.s(false);
				// This is the string overload of s, separate from the bool s on the line above. pV
				// later writes the same setting.
				this.P.s("us-east-1");
				this.P.DD("");
				this.P.kB(60);
			}
			catch (RPP)
			{
			}
		}

		public void Dispose()
		{
			if (this.P != null)
			{
				this.P.Dispose();
				this.P = null;
			}
		}




		public void p(string Entry)
		{
			try
			{
				this.P.i(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		/// <summary>
		/// Numeric setter on the IE() object, which s(string) maps names onto.
		/// </summary>
		public void E(int Entry)
		{
			try
			{
				this.P.IE().y(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		/// <summary>
		/// Matching ignores case under the current culture, so "socks5" and "SOCKS5" both give 3.
		/// The codes are 0, 1, 2, 3 and 10 (SOCKS4A), so they are not consecutive.
		/// </summary>
		public void s(string Entry)
		{
			try
			{
				if (Entry == null)
				{
					// Thrown inside the try so it reaches the caller as UhY, just like an invalid
					// name.
					throw new RPP("The Enum string value can't be null.");
				}
				switch (Entry.ToUpper())
				{
				case "NONE":
					this.E(0);
					break;
				case "TUNNEL":
					this.E(1);
					break;
				case "SOCKS4":
					this.E(2);
					break;
				case "SOCKS5":
					this.E(3);
					break;
				case "SOCKS4A":
					this.E(10);
					break;
				default:
					throw new RPP("The Enum string value '" + Entry + "' is invalid.");
				}
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void Q(string Entry)
		{
			try
			{
				this.P.IE().X(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void r(string Entry)
		{
			try
			{
				this.P.IE().p(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void L(int Entry)
		{
			try
			{
				this.P.IE().D(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void T(string Entry)
		{
			try
			{
				this.P.IE().c(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public byte[] v()
		{
			byte[] result = this.P.b();
			return result;
		}


		public void J(byte[] Entry)
		{
			try
			{
				this.P.n(Entry);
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
				this.P.s(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		/// <summary>
		/// Numeric setter on the pL() object; n(string) maps names onto it.
		/// </summary>
		public void K(int Entry)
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


		/// <summary>
		/// Names map to 0 through 5: for example, "ntlm" becomes 4 and "None" becomes 3.
		/// </summary>
		public void n(string Entry)
		{
			try
			{
				if (Entry == null)
				{
					throw new RPP("The Enum string value can't be null.");
				}
				switch (Entry.ToUpper())
				{
				case "BASIC":
					this.K(0);
					break;
				case "DIGEST":
					this.K(1);
					break;
				case "PROPRIETARY":
					this.K(2);
					break;
				case "NONE":
					this.K(3);
					break;
				case "NTLM":
					this.K(4);
					break;
				case "NEGOTIATE":
					this.K(5);
					break;
				default:
					throw new RPP("The Enum string value '" + Entry + "' is invalid.");
				}
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void m(bool Entry)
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


		public void D(string Entry)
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


		public void z(int Entry)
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


		public void pY(string Entry)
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


		/// <summary>
		/// Numeric setter on the pL() object; pE(string) maps names onto it.
		/// </summary>
		public void pp(int Entry)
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


		/// <summary>
		/// Maps AUTOMATIC to 0, ALWAYS to 1, NEVER to 2 and TUNNEL to 3 through an if-chain. Each
		/// match returns early, and anything else falls through to the invalid-value throw.
		/// </summary>
		public void pE(string Entry)
		{
			try
			{
				if (Entry == null)
				{
					throw new RPP("The Enum string value can't be null.");
				}
				string text = Entry.ToUpper();
				// ToUpper never returns null, so this branch is always entered.
				if (text != null)
				{
					if (!(text == "AUTOMATIC"))
					{
						if (!(text == "ALWAYS"))
						{
							if (!(text == "NEVER"))
							{
								if (text == "TUNNEL")
								{
									this.pp(3);
									return;
								}
							}
							else
							{
								this.pp(2);
								return;
							}
						}
						else
						{
							this.pp(1);
							return;
						}
					}
					else
					{
						this.pp(0);
						return;
					}
				}
				throw new RPP("The Enum string value '" + Entry + "' is invalid.");
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void pg(string Entry)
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


		public void pV(string Entry)
		{
			try
			{
				this.P.s(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		/// <summary>
		/// Numeric setter on the component itself; pQ(string) maps service names onto it.
		/// </summary>
		public void ps(int Entry)
		{
			try
			{
				this.P.DU(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		/// <summary>
		/// Names map to 0 through 9, and CUSTOM maps to 255, leaving a gap. For example, "wasabi"
		/// gives 3.
		/// </summary>
		public void pQ(string Entry)
		{
			try
			{
				if (Entry == null)
				{
					throw new RPP("The Enum string value can't be null.");
				}
				switch (Entry.ToUpper())
				{
				case "AMAZON_S3":
					this.ps(0);
					break;
				case "DIGITAL_OCEAN":
					this.ps(1);
					break;
				case "GOOGLE_STORAGE":
					this.ps(2);
					break;
				case "WASABI":
					this.ps(3);
					break;
				case "BACKBLAZE_B2":
					this.ps(4);
					break;
				case "HUAWEI":
					this.ps(5);
					break;
				case "ALIBABA":
					this.ps(6);
					break;
				case "IBM":
					this.ps(7);
					break;
				case "ORACLE":
					this.ps(8);
					break;
				case "LINODE":
					this.ps(9);
					break;
				case "CUSTOM":
					this.ps(255);
					break;
				default:
					throw new RPP("The Enum string value '" + Entry + "' is invalid.");
				}
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void ph(int Entry)
		{
			try
			{
				this.P.kB(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		/// <summary>
		/// Looks up the property through the component's RKn view rather than through Unm directly.
		/// </summary>
		public string pr(string propName)
		{
			string result;
			try
			{
				result = ((RKn) this.P).m(propName);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
			return result;
		}


		public void pO(string propValue)
		{
			try
			{
				this.P.DY(propValue);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public string H()
		{
			string result;
			try
			{
				result = this.P.mG();
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
			return result;
		}


		public void pL(string projTo)
		{
			try
			{
				this.P.Dj(projTo);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		/// <summary>
		/// Each relay forwards to the listener when one was supplied and otherwise drops the event.
		/// </summary>
		public virtual void Bd(string sName, string sType, string sQueryPattern, string sParams)
		{
			if (this.fsq != null)
			{
				this.fsq.gC(sName, sType, sQueryPattern, sParams);
			}
		}


		public virtual void hN(int iLength)
		{
			if (this.fsq != null)
			{
				this.fsq.Pk(iLength);
			}
		}


		public virtual void xR(int index, string header)
		{
			if (this.fsq != null)
			{
				this.fsq.lu(index, header);
			}
		}


		public virtual void eF(int index, int iRowCount, bool[] Values)
		{
			if (this.fsq != null)
			{
				this.fsq.Be(index, iRowCount, Values);
			}
		}


		public virtual void xO(string Values, string Types)
		{
			if (this.fsq != null)
			{
				this.fsq.lV(Values, Types);
			}
		}


		public virtual void eY(int index, string Values, string Types)
		{
			if (this.fsq != null)
			{
				this.fsq.BC(index, Values, Types);
			}
		}


		public virtual void xu(string Values, string Types)
		{
			if (this.fsq != null)
			{
				this.fsq.lI(Values, Types);
			}
		}


		public virtual void l(string catalog, string schema, string tableName, long colType, string colName, string columnDef, string isNullable, string isAutoIncrement, string defaultVal, bool primaryKey, bool foreignKey)
		{
			if (this.fsq != null)
			{
				this.fsq.A(catalog, schema, tableName, colType, colName, columnDef, isNullable, isAutoIncrement, defaultVal, primaryKey, foreignKey);
			}
		}


		public virtual void e(int index, string catalog, string schema, long colType, string colName, string columnDef, string isNullable)
		{
			if (this.fsq != null)
			{
				this.fsq.B(index, catalog, schema, colType, colName, columnDef, isNullable);
			}
		}


		public virtual void xV(string objName, string objType)
		{
			if (this.fsq != null)
			{
				this.fsq.lh(objName, objType);
			}
		}


		public virtual void Bx(int index, long lLength, long lPos, int iByteLen)
		{
			if (this.fsq != null)
			{
				this.fsq.gP(index, lLength, lPos, iByteLen);
			}
		}


		public virtual void A(byte[] val, string Column, string Query, string Param, bool[] isChanged)
		{
			if (this.fsq != null)
			{
				this.fsq.F(val, Column, Query, Param, isChanged);
			}
		}


		/// <summary>
		/// This single-string A is a separate overload from the five-argument A above, and it
		/// forwards to a different listener method.
		/// </summary>
		public virtual void A(string state)
		{
			if (this.fsq != null)
			{
				this.fsq.Pu(state);
			}
		}


		public virtual void hF(int index)
		{
			if (this.fsq != null)
			{
				this.fsq.PV(index);
			}
		}


		public virtual void BY(int index, long lLength, int iBytesRead, byte[] bBuf)
		{
			if (this.fsq != null)
			{
				this.fsq.gR(index, lLength, iBytesRead, bBuf);
			}
		}
	}
}
