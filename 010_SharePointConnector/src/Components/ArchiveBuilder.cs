namespace SharePointConnector
{
	/// <summary>
	/// ArchiveBuilder: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ArchiveBuilder
	{
		/// <summary>
		/// Both arguments are accepted and discarded. No field is set, and a null for either is not
		/// rejected here.
		/// </summary>
		public ArchiveBuilder(SharePointConnector.ArchiveWriter arg0, object arg1)
		{
		}

		/// <summary>
		/// Every member throws NotImplementedException whatever the argument, null included.
		/// </summary>
		public void a(string arg0)
		{
			throw new System.NotImplementedException("ArchiveBuilder.a");
		}

		public void b(SharePointConnector.NativeStream arg0)
		{
			throw new System.NotImplementedException("ArchiveBuilder.b");
		}

		/// <summary>
		/// Dispose throws NotImplementedException, so a using block around an instance raises on
		/// exit even when its body succeeds.
		/// </summary>
		public void Dispose()
		{
			throw new System.NotImplementedException("ArchiveBuilder.Dispose");
		}

		public void hf(SharePointConnector.NativeStream arg0)
		{
			throw new System.NotImplementedException("ArchiveBuilder.hf");
		}

		public void ia(string arg0)
		{
			throw new System.NotImplementedException("ArchiveBuilder.ia");
		}

		public void Km()
		{
			throw new System.NotImplementedException("ArchiveBuilder.Km");
		}

		public void KY()
		{
			throw new System.NotImplementedException("ArchiveBuilder.KY");
		}

		public System.Collections.ArrayList M()
		{
			throw new System.NotImplementedException("ArchiveBuilder.M");
		}

		public void of(string arg0)
		{
			throw new System.NotImplementedException("ArchiveBuilder.of");
		}

		public string s()
		{
			throw new System.NotImplementedException("ArchiveBuilder.s");
		}

		public string w(object arg0)
		{
			throw new System.NotImplementedException("ArchiveBuilder.w");
		}

		public void y(string arg0)
		{
			throw new System.NotImplementedException("ArchiveBuilder.y");
		}
	}
}
