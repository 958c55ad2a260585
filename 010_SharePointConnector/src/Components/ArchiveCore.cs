namespace SharePointConnector
{
	/// <summary>
	/// ArchiveCore: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ArchiveCore
	{
		/// <summary>
		/// Neither the session nor the second argument is stored or checked, so construction
		/// succeeds even with nulls.
		/// </summary>
		public ArchiveCore(SharePointConnector.ArchiveSession arg0, object arg1)
		{
		}

		public void a()
		{
			throw new System.NotImplementedException("ArchiveCore.a");
		}

		/// <summary>
		/// Dispose throws NotImplementedException, so disposal in a using or finally block replaces
		/// any exception already in flight.
		/// </summary>
		public void Dispose()
		{
			throw new System.NotImplementedException("ArchiveCore.Dispose");
		}

		public void e()
		{
			throw new System.NotImplementedException("ArchiveCore.e");
		}

		public void F(string arg0)
		{
			throw new System.NotImplementedException("ArchiveCore.F");
		}

		public void h()
		{
			throw new System.NotImplementedException("ArchiveCore.h");
		}

		/// <summary>
		/// h() and h(int) throw with the same message, so the message alone does not tell which
		/// overload threw.
		/// </summary>
		public void h(int arg0)
		{
			throw new System.NotImplementedException("ArchiveCore.h");
		}

		public void I(SharePointConnector.NativeStream arg0)
		{
			throw new System.NotImplementedException("ArchiveCore.I");
		}

		public void O(string arg0)
		{
			throw new System.NotImplementedException("ArchiveCore.O");
		}

		public void of(string arg0)
		{
			throw new System.NotImplementedException("ArchiveCore.of");
		}

		public void P(SharePointConnector.NativeStream arg0)
		{
			throw new System.NotImplementedException("ArchiveCore.P");
		}

		public void s(string arg0)
		{
			throw new System.NotImplementedException("ArchiveCore.s");
		}

		public void U(int arg0)
		{
			throw new System.NotImplementedException("ArchiveCore.U");
		}

		public long V()
		{
			throw new System.NotImplementedException("ArchiveCore.V");
		}

		public string w()
		{
			throw new System.NotImplementedException("ArchiveCore.w");
		}

		/// <summary>
		/// w() and w(object) likewise both throw with "ArchiveCore.w".
		/// </summary>
		public string w(object arg0)
		{
			throw new System.NotImplementedException("ArchiveCore.w");
		}
	}
}
