namespace SharePointConnector
{
	/// <summary>
	/// BinaryCore: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class BinaryCore
	{
		/// <summary>
		/// Both arguments are ignored and nothing is stored.
		/// </summary>
		public BinaryCore(SharePointConnector.BinaryWrapper arg0, object arg1)
		{
		}

		public void b()
		{
			throw new System.NotImplementedException("BinaryCore.b");
		}

		public void Dispose()
		{
			throw new System.NotImplementedException("BinaryCore.Dispose");
		}

		/// <summary>
		/// J() and J(int) throw with the same message "BinaryCore.J".
		/// </summary>
		public object J()
		{
			throw new System.NotImplementedException("BinaryCore.J");
		}

		public void J(int arg0)
		{
			throw new System.NotImplementedException("BinaryCore.J");
		}

		/// <summary>
		/// k never returns an array, null or empty. It always throws.
		/// </summary>
		public byte[] k()
		{
			throw new System.NotImplementedException("BinaryCore.k");
		}

		public void O(int arg0)
		{
			throw new System.NotImplementedException("BinaryCore.O");
		}

		public void s(bool arg0)
		{
			throw new System.NotImplementedException("BinaryCore.s");
		}

		public void y(object arg0)
		{
			throw new System.NotImplementedException("BinaryCore.y");
		}
	}
}
