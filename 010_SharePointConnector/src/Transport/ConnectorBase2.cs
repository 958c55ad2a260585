namespace SharePointConnector
{
	/// <summary>
	/// ConnectorBase2: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ConnectorBase2
	{
		/// <summary>
		/// Overrides can answer through accept, because an element written to the array is visible
		/// to the caller.
		/// </summary>
		public virtual void ProcessChunk(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) { }

		/// <summary>
		/// The base body does nothing, so a message is lost unless a subclass overrides this.
		/// </summary>
		public virtual void HandleError(int level, string message, string logType) { }

		public void SetFirewallType(int type) { }
		public void SetFirewallServer(string server) { }
		public void SetFirewallPort(int port) { }
		public void SetFirewallUser(string user) { }
		public void SetFirewallPassword(string password) { }
		public void ResetFirewall() { }
		public void SetProxy(string server, int port) { }
		public void SetProxyAuthMethod(int method) { }
		public void SetProxyAuthTypeByName(string name) { }
		public void SetProxyUser(string user) { }
		public void SetProxyPassword(string password) { }
		public void SetProxyUseSsl(bool useSsl) { }
		public void SetSslCertificateBytes(byte[] bytes) { }
		public void SetSslCertificateName(string name) { }
		public void SetSslClientCertificate(int storeType, string store, string password, string subject) { }
		/// <summary>
		/// The base always returns null.
		/// </summary>
		public string SetOption(string option) { return null; }
		public void l(string arg0)
		{
			throw new System.NotImplementedException("ConnectorBase2.l");
		}
		public void pk(int arg0)
		{
			throw new System.NotImplementedException("ConnectorBase2.pk");
		}

		public void pr(string arg0)
		{
			throw new System.NotImplementedException("ConnectorBase2.pr");
		}

		public void pt(int arg0)
		{
			throw new System.NotImplementedException("ConnectorBase2.pt");
		}

		public void py(bool arg0)
		{
			throw new System.NotImplementedException("ConnectorBase2.py");
		}

		public void t(string arg0)
		{
			throw new System.NotImplementedException("ConnectorBase2.t");
		}

		public void V(SharePointConnector.TransferResponse arg0)
		{
			throw new System.NotImplementedException("ConnectorBase2.V");
		}
	}
}
