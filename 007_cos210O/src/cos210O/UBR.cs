/*
 * Wraps an RIs component: the constructor creates it with this object as the event source and sets
 * its starting options. Instance methods forward property reads and writes to it. The virtual
 * methods at the end relay the component's callbacks to an optional UBj listener. Setters catch
 * RPP and rethrow it wrapped in UhY, the plain getters do not catch, and failures during
 * construction are swallowed. Dispose releases the component and clears m, so forwarding calls
 * made afterwards have no component to reach.
 */
namespace cos210O
{
	using System;

	internal class UBR : RIz, IDisposable
	{
		public UBR() : this((UBj) null)
		{
		}


		public UBR(UBj esd) : this(esd, (object) null)
		{
		}

		private RIs m = null;

		private UBj T = null;

		/// <summary>
		/// When owner is null, the wrapper itself is passed as owner. The empty catch means a
		/// failure part way through leaves the remaining options at the component's own values, and
		/// if creation itself fails, m stays null.
		/// </summary>
		public UBR(UBj esd, object owner)
		{
			this.T = esd;
			try
			{
				this.m = new RIs(this, ((object) owner == null) ? this : owner);
				this.m.n(true);
				this.m.p("");
				this.m.L("");
				this.m.T("");
				this.m.G("");
				this.m.s(false);
				this.m.E(true);
				this.m.o("");
				this.m.X("");
				this.m.f("");
				this.m.r("");
				this.m.D("");
			}
			catch (RPP)
			{
			}
		}

		/// <summary>
		/// Clearing m makes a second call do nothing.
		/// </summary>
		public void Dispose()
		{
			if (this.m != null)
			{
				this.m.Dispose();
				this.m = null;
			}
		}




		public void K(bool Entry)
		{
			try
			{
				this.m.n(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public void X(string Entry)
		{
			try
			{
				this.m.p(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		/// <summary>
		/// Count of the list returned by m.c(). L(i) and H(i) index the same list, so i must be
		/// below this count.
		/// </summary>
		public int H()
		{
			int result = this.m.c().Count;
			return result;
		}


		/// <summary>
		/// Reads item i of that list as an RIt.
		/// </summary>
		public string L(int i)
		{
			string result = ((RIt) this.m.c()[i]).n();
			return result;
		}


		public string H(int i)
		{
			string result = ((RIt) this.m.c()[i]).L();
			return result;
		}


		public string X()
		{
			string result = this.m.n();
			return result;
		}


		public void n(string Entry)
		{
			try
			{
				this.m.f(Entry);
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		public string p()
		{
			string result = this.m.U();
			return result;
		}


		public void D()
		{
			try
			{
				this.m.G();
			}
			catch (RPP ex)
			{
				throw new UhY(ex);
			}
		}


		/// <summary>
		/// Each relay does nothing when no listener was supplied, and subclasses may override it.
		/// </summary>
		public virtual void Vt(string sParams)
		{
			if (this.T != null)
			{
				this.T.O(sParams);
			}
		}


		public virtual void Vw(string types)
		{
			if (this.T != null)
			{
				this.T.H(types);
			}
		}


		public virtual void Bl(string modeToken, string operatorToken, string pvalue, bool escaped)
		{
			if (this.T != null)
			{
				this.T.O(modeToken, operatorToken, pvalue, escaped);
			}
		}


		public virtual void Vk(string sql)
		{
			if (this.T != null)
			{
				this.T.M(sql);
			}
		}


		public virtual void Oq(int index, string val)
		{
			if (this.T != null)
			{
				this.T.O(index, val);
			}
		}


		public virtual void OS(string addSql, string[] addValues)
		{
			if (this.T != null)
			{
				this.T.H(addSql, addValues);
			}
		}


		public virtual void Vu(string state)
		{
			if (this.T != null)
			{
				this.T.X(state);
			}
		}


		public virtual void VV(string arg)
		{
			if (this.T != null)
			{
				this.T.t(arg);
			}
		}


		public virtual void VI(string TableName)
		{
			if (this.T != null)
			{
				this.T.p(TableName);
			}
		}


		public virtual void Oj(string column, string val)
		{
			if (this.T != null)
			{
				this.T.M(column, val);
			}
		}


		public virtual void Be(string modeToken, string operatorToken, string pvalue, bool escaped)
		{
			if (this.T != null)
			{
				this.T.H(modeToken, operatorToken, pvalue, escaped);
			}
		}


		public virtual void OZ(string tableName, string columns)
		{
			if (this.T != null)
			{
				this.T.X(tableName, columns);
			}
		}


		public virtual void Vh(string arg)
		{
			if (this.T != null)
			{
				this.T.D(arg);
			}
		}
	}
}
