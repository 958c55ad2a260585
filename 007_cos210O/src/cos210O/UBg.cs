/*
 * Wraps a Ugj component. The constructor configures it with settings that include the algorithm
 * names "3DES" and "SHA256" and an empty byte array. The class offers one property read, a by-name
 * lookup, and three virtual relays to an optional UBn listener. Lookup failures of type RPP are
 * rethrown as UhY.
 */
namespace cos210O
{
	using System;

	internal class UBg : RzI, IDisposable
	{
		public UBg() : this((UBn) null)
		{
		}


		public UBg(UBn esd) : this(esd, (object) null)
		{
		}

		private Ugj Q = null;

		private UBn fss = null;

		/// <summary>
		/// The owner defaults to this. An RPP during setup is swallowed, so settings after the
		/// failing one keep the component's own values.
		/// </summary>
		public UBg(UBn esd, object owner)
		{
			this.fss = esd;
			try
			{
				this.Q = new Ugj(this, ((object) owner == null) ? this : owner);
				this.Q.H(true);
				this.Q.p("3DES");
				this.Q.D(true);
				this.Q.y(false);
				this.Q.c(false);
				this.Q.Hp("");
				this.Q.HD(new byte[0]);
				this.Q.L("");
				this.Q.Hy("");
				this.Q.E(true);
				this.Q.s("SHA256");
				this.Q.HO(false);
				this.Q.z(false);
			}
			catch (RPP)
			{
			}
		}

		/// <summary>
		/// Clearing Q makes a repeated call do nothing.
		/// </summary>
		public void Dispose()
		{
			if (this.Q != null)
			{
				this.Q.Dispose();
				this.Q = null;
			}
		}


		/// <summary>
		/// Reads through the object returned by Q.a(), not from Q directly.
		/// </summary>
		public string E()
		{
			string result = this.Q.a().Hu();
			return result;
		}


		public string m(string propName)
		{
			string result;
			try
			{
				result = this.Q.m(propName);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
			return result;
		}


		/// <summary>
		/// Each relay does nothing when no UBn listener was supplied.
		/// </summary>
		public virtual void xx(int direction, string statement)
		{
			if (this.fss != null)
			{
				this.fss.O(direction, statement);
			}
		}


		public virtual void BN(string stmtType, string fuction, string status, string size)
		{
			if (this.fss != null)
			{
				this.fss.O(stmtType, fuction, status, size);
			}
		}


		public virtual void BF(string functionName, string pluginType, string moduleName, byte[] moduleImage)
		{
			if (this.fss != null)
			{
				this.fss.H(functionName, pluginType, moduleName, moduleImage);
			}
		}
	}
}
