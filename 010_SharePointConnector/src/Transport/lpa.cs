using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using FluentFTP;

namespace SharePointConnector
{
	/// <summary>
	/// The FTP client over the served FluentFTP package: host (Ef), port (wy), user (Wa),
	/// password (Wg), remote path (WO) and file (Ws), encryption mode (hC, 3 is none), timeout in
	/// seconds (GZ), the server certificate to accept (hT, or any with the AcceptAnyServerCert
	/// option), the client certificate (EQ) and the firewall (tV, wB) are kept; O lists the
	/// remote path into Pr, q downloads the remote file and hands its bytes to the connection's
	/// transfer event. Each request logs in anew, so nothing is held open. A server certificate that neither the
	/// framework nor these settings trust goes to the connection's certificate event, and is refused
	/// with a message that says so when that does not accept it. The members
	/// no job calls stay compile-level declarations.
	/// </summary>
	internal class lpa : ICryptoEngine
	{
		private readonly FtpConnection connection;
		private string host = "", user = "", password = "", path = "", file = "";
		private int port = 21, mode = 3, timeout = 60;
		private bool acceptAnyServerCert;
		private string refusal;
		private X509Certificate2 serverCert, clientCert;
		private readonly ArrayList entries = new ArrayList();
		private FirewallOptions firewall = new FirewallOptions();

		public lpa(SharePointConnector.FtpConnection arg0, object arg1)
		{
			connection = arg0;
		}

		/// <summary>A signed-in client; failures of the package come out as CryptoException.</summary>
		private T Send<T>(Func<FtpClient, T> request)
		{
			try
			{
				NetworkCredential credentials = new NetworkCredential(StringUtil.IsNullOrEmpty(user) ? "anonymous" : user, password ?? "");
				FtpProxyProfile profile = new FtpProxyProfile { ProxyHost = firewall.Host, ProxyPort = firewall.Port, FtpHost = host, FtpPort = port, FtpCredentials = credentials,
					ProxyCredentials = StringUtil.IsNullOrEmpty(firewall.User) ? null : new NetworkCredential(firewall.User, firewall.Password ?? "") };
				// The firewall types: 1 a tunnel (HTTP CONNECT), 2 SOCKS4, 3 SOCKS5; 0 (none) connects directly.
				using (FtpClient client = StringUtil.IsNullOrEmpty(firewall.Host) || firewall.Type == 0 ? new FtpClient(host, credentials, port)
					: firewall.Type == 1 ? new FluentFTP.Proxy.SyncProxy.FtpClientHttp11Proxy(profile)
					: firewall.Type == 2 ? (FtpClient) new FluentFTP.Proxy.SyncProxy.FtpClientSocks4Proxy(profile) : new FluentFTP.Proxy.SyncProxy.FtpClientSocks5Proxy(profile))
				{
					// The modes: 0 AUTOMATIC (TLS when the server takes AUTH TLS, else plain), 1 IMPLICIT
					// (TLS from the connect), 2 EXPLICIT (AUTH TLS), 3 NONE.
					client.Config.EncryptionMode = mode == 0 ? FtpEncryptionMode.Auto : mode == 1 ? FtpEncryptionMode.Implicit : mode == 2 ? FtpEncryptionMode.Explicit : FtpEncryptionMode.None;
					client.Config.ConnectTimeout = client.Config.ReadTimeout = client.Config.DataConnectionConnectTimeout = client.Config.DataConnectionReadTimeout = timeout * 1000;
					if (clientCert != null)
						client.Config.ClientCertificates.Add(clientCert);
					client.ValidateCertificate += Validate;
					refusal = null;
					client.Connect();
					return request(client);
				}
			}
			catch (Exception ex) when (ex is FluentFTP.Exceptions.FtpException || ex is IOException || ex is System.Security.Authentication.AuthenticationException || ex is TimeoutException || ex is System.Net.Sockets.SocketException)
			{
				throw new CryptoException(refusal ?? (ex.InnerException != null && ex is FluentFTP.Exceptions.FtpException ? ex.Message + " " + ex.InnerException.Message : ex.Message));
			}
		}

		private void Validate(FluentFTP.Client.BaseClient.BaseFtpClient control, FtpSslValidationEventArgs e)
		{
			e.Accept = acceptAnyServerCert || e.PolicyErrors == SslPolicyErrors.None || (serverCert != null && serverCert.GetCertHashString() == e.Certificate.GetCertHashString());
			if (!e.Accept)
			{
				bool[] accept = { false };
				connection.OnData(e.Certificate.GetRawCertData(), e.Certificate.Subject, e.Certificate.Issuer, e.PolicyErrors.ToString(), accept);
				e.Accept = accept[0];
				if (!e.Accept)
					refusal = "The server certificate " + e.Certificate.Subject + " was refused: it is not trusted (" + e.PolicyErrors + ") and SSLServerCert does not name it.";
			}
		}

		public void Dispose()
		{
		}

		public void Ef(string arg0)
		{
			host = arg0;
		}

		/// <summary>The settings the client starts with (EL, n, WJ, WU, Wt): the framework's own defaults stand for them.</summary>
		public void EL(string arg0)
		{
		}

		/// <summary>The client certificate: a PFX file or blob (store type 3, PFXBLOB: the PFX in base64), else the first of the user's (store type 1: the machine's) store that matches the subject ("*" any).</summary>
		public void EQ(SharePointConnector.CertificateData arg0)
		{
			clientCert = HttpExecution.ClientCertificate(arg0);
		}

		public void Gj()
		{
		}

		public void GZ(int arg0)
		{
			timeout = arg0;
		}

		public void hC(int arg0)
		{
			mode = arg0;
		}

		/// <summary>The server certificate to accept: a certificate file, or the certificate's bytes (PEM or DER).</summary>
		public void hT(SharePointConnector.CertificateData arg0)
		{
			serverCert = HttpExecution.ServerCertificate(arg0);
		}

		public void J()
		{
			throw new System.NotImplementedException("lpa.J");
		}

		public void J(string arg0)
		{
			throw new System.NotImplementedException("lpa.J");
		}

		public void k(SharePointConnector.NativeStream arg0)
		{
			throw new System.NotImplementedException("lpa.k");
		}

		public void n(bool arg0)
		{
		}

		/// <summary>Lists the remote path (from the login folder, as an ftp:// URI's path is): each entry's name and whether it is a directory.</summary>
		public void O()
		{
			entries.Clear();
			foreach (FtpListItem entry in Send(client => client.GetListing(path.TrimStart('/'))))
				entries.Add(new FtpListEntry(entry.Name, entry.Type == FtpObjectType.Directory));
		}

		public void P(SharePointConnector.NativeStream arg0)
		{
			throw new System.NotImplementedException("lpa.P");
		}

		public System.Collections.ArrayList Pr()
		{
			return entries;
		}

		/// <summary>Downloads the remote file (from the login folder); its bytes go whole to the connection's transfer event.</summary>
		public void q()
		{
			if (StringUtil.IsNullOrEmpty(file))
				throw new CryptoException("Please specify a remote file.");
			byte[] data = null;
			string remote = (path.TrimEnd('/') + "/" + file).TrimStart('/');
			if (!Send(client => client.DownloadBytes(out data, remote)))
				throw new CryptoException("The remote file " + remote + " could not be downloaded.");
			connection.OnBlock(1, data.Length, 100, data);
		}

		public void t(string arg0)
		{
			throw new System.NotImplementedException("lpa.t");
		}

		public FirewallOptions tV()
		{
			return firewall;
		}

		public void U()
		{
			throw new System.NotImplementedException("lpa.U");
		}

		public void Wa(string arg0)
		{
			user = arg0;
		}

		/// <summary>Starts the firewall settings anew (none).</summary>
		public void wB(SharePointConnector.NativeAuthRequest arg0)
		{
			firewall = new FirewallOptions();
		}

		public void Wg(string arg0)
		{
			password = arg0;
		}

		public void WJ(bool arg0)
		{
		}

		public void WO(string arg0)
		{
			path = arg0;
		}

		public void Ws(string arg0)
		{
			file = arg0;
		}

		public void Wt(int arg0)
		{
		}

		public void WU(string arg0)
		{
		}

		public void wy(int arg0)
		{
			port = arg0;
		}

		/// <summary>Options: AcceptAnyServerCert=true accepts any server certificate; the others (MaskSensitive, LogLevel, ...) change nothing in this client.</summary>
		public string w(string arg0)
		{
			if (StringUtil.EqualsIgnoreCase(arg0, "AcceptAnyServerCert=true"))
				acceptAnyServerCert = true;
			return "";
		}

		object ICryptoEngine.J()
		{
			throw new System.NotImplementedException("lpa.J");
		}
	}
}
