namespace SharePointConnector
{
	/// <summary>
	/// AttachmentCore: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class AttachmentCore
	{
		/// <summary>
		/// Construction keeps no reference to the wrapper or the second argument and validates
		/// neither.
		/// </summary>
		public AttachmentCore(SharePointConnector.AttachmentWrapper arg0, object arg1)
		{
		}

		/// <summary>
		/// a() and a(string) both throw with "AttachmentCore.a". No list, empty or otherwise, is
		/// ever returned.
		/// </summary>
		public System.Collections.ArrayList a()
		{
			throw new System.NotImplementedException("AttachmentCore.a");
		}

		public void a(string arg0)
		{
			throw new System.NotImplementedException("AttachmentCore.a");
		}

		/// <summary>
		/// Dispose throws NotImplementedException, so a using block over this type raises on exit.
		/// </summary>
		public void Dispose()
		{
			throw new System.NotImplementedException("AttachmentCore.Dispose");
		}

		public void I(SharePointConnector.NativeStream arg0)
		{
			throw new System.NotImplementedException("AttachmentCore.I");
		}

		public void ia(string arg0)
		{
			throw new System.NotImplementedException("AttachmentCore.ia");
		}

		public void Km()
		{
			throw new System.NotImplementedException("AttachmentCore.Km");
		}

		public void KY()
		{
			throw new System.NotImplementedException("AttachmentCore.KY");
		}

		public void of(string arg0)
		{
			throw new System.NotImplementedException("AttachmentCore.of");
		}

		public void q(SharePointConnector.NativeStream arg0)
		{
			throw new System.NotImplementedException("AttachmentCore.q");
		}

		public void U(string arg0)
		{
			throw new System.NotImplementedException("AttachmentCore.U");
		}

		public void V()
		{
			throw new System.NotImplementedException("AttachmentCore.V");
		}

		public string w(string arg0)
		{
			throw new System.NotImplementedException("AttachmentCore.w");
		}

		/// <summary>
		/// X throws for both true and false.
		/// </summary>
		public void X(bool arg0)
		{
			throw new System.NotImplementedException("AttachmentCore.X");
		}

		public void y(string arg0)
		{
			throw new System.NotImplementedException("AttachmentCore.y");
		}
	}
}
