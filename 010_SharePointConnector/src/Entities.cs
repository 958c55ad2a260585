/*
 * Reads Azure File Storage through a native HTTP client. AzureFileProvider checks the account and
 * credentials in its constructor and picks the endpoint suffix for the configured Azure
 * environment. It splits each g() at the first "/" into a share and a resource path for downloads
 * and paged directory listings; deleting returns false, and copy, move and upload throw.
 * LoggingHttpConnection writes file logs and checks server certificates itself while no listener
 * is attached. HttpConnection wraps NativeHttpClient, turns each CryptoException into
 * ConnectionException, and passes each event call on to an optional listener.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// Drive for Azure File Storage
	/// </summary>
	class AzureFileProvider: IFileStore, IDirectoryStore
	{
		/// <summary>
		/// Created once in Configure and shared by every call until Close disposes it.
		/// </summary>
		LoggingHttpConnection connection;
		readonly ConnectionSettings settings;
		readonly StorageArgs args;

		public AzureFileProvider(ConnectionSettings settings, StorageArgs args)
		{
			this.settings = settings;
			this.args = args;
			Configure(settings);
		}

		public static EntryKind[] GetSupportedOperations()
		{
			EntryKind[] kinds = new EntryKind[] { EntryKind.AzureFile };

			return kinds;
		}

		/// <summary>
		/// Timeout defaults to 60 and KeepAlive to true. A missing account throws. An access key
		/// takes precedence over a shared access signature; the key is first passed to
		/// StringUtil.Bs, and any exception there becomes the Base-64 error. With neither
		/// credential, construction fails. Endpoint, logging, proxy, firewall and SSL are
		/// configured after the credentials.
		/// </summary>
		private void Configure(ConnectionSettings config)
		{
			connection = new LoggingHttpConnection(config);
			connection.SetOption("FollowRedirects=1");

			connection.SetTimeout(StringUtil.ParseInt(this.settings.GetConnectionProperty("Timeout"), 60));
			connection.SetOption("KeepAlive=" + StringUtil.Yz(StringUtil.ToBool(config.GetConnectionProperty("UseHTTPKeepAlive"), true)));

			connection.SetOption("TransferredDataLimit=10000000");

			string azureAccount = this.settings.GetConnectionProperty("AzureStorageAccount");
			string key = this.settings.GetConnectionProperty("AzureAccessKey");
			string accessSignature = this.settings.GetConnectionProperty("AzureSharedAccessSignature");

			if (StringUtil.IsNullOrEmpty(azureAccount)) {
				throw new AzureConfigException("AzureStorageAccount is required to connect to Azure File Storage.");
			}
			connection.SetAccount(azureAccount);

			if (!StringUtil.IsNullOrEmpty(key)) {
				try {
					StringUtil.Bs(key);
				} catch (Exception) {
					throw new AzureConfigException("The provided AzureAccessKey is not a valid Base-64 string.");
				}

				connection.SetAccessKey(key);
			} else if (!StringUtil.IsNullOrEmpty(accessSignature)) {
				connection.SetOption("SharedAccessSignature=" + accessSignature);
			} else {
				throw new AzureConfigException("One of the following properties is required to authenticate with Azure Blob Storage: \r\n" +
				"AzureAccessKey\r\n" +
				"AzureSharedAccessSignature");
			}

			SetEndpoint(connection, config);

			ConnectionConfigurator.ConfigureLogging(connection, config);
			ConnectionConfigurator.ConfigureProxy(connection, config);
			ConnectionConfigurator.ConfigureFirewall(connection, config);
			ConnectionConfigurator.ConfigureSsl(connection, config);
		}

		/// <summary>
		/// Finds the first "/". With share true it returns StringSlicer.F over positions 0 to idx
		/// and rejects an empty result; otherwise it returns StringSlicer.P from idx + 1. For
		/// "docs/a.txt" idx is 4, so the calls are F(name, 0, 4) and P(name, 5). With no "/" both
		/// return null, and a leading "/" with share true throws.
		/// </summary>
		private static string SplitPath(string name, bool share)
		{
			string fileShare = null;
			int idx = name.IndexOf("/");

			if (idx != -1) {
				if (share) {
					fileShare = StringSlicer.F(name, 0, idx);

					if (StringUtil.IsNullOrEmpty(fileShare)) {
						throw new AzureConfigException("Could not find Azure file share!");
					}
				} else {
					fileShare = StringSlicer.P(name, idx + 1);
				}
			}

			return fileShare;
		}

		/// <summary>
		/// AzureEnvironment defaults to GLOBAL. USGOVT and USGOVTDOD share the US government
		/// suffix, GERMANY and CHINA have their own, and any other value uses the global suffix.
		/// </summary>
		private static void SetEndpoint(LoggingHttpConnection target, ConnectionSettings config)
		{
			string azureEnv = StringUtil.IfEmpty(config.GetAttribute("AzureEnvironment"), "GLOBAL");

			string endpoint = ".core.windows.net";
			if (StringUtil.EqualsIgnoreCase(azureEnv, "USGOVT") || StringUtil.EqualsIgnoreCase(azureEnv, "USGOVTDOD")) {
				endpoint = ".core.usgovcloudapi.net";
			} else if (StringUtil.EqualsIgnoreCase(azureEnv, "GERMANY")) {
				endpoint = ".core.cloudapi.de";
			} else if (StringUtil.EqualsIgnoreCase(azureEnv, "CHINA")) {
				endpoint = ".core.chinacloudapi.cn";
			}

			target.SetOption("Endpoint=" + endpoint);
		}

		public void Download(RemoteFileInfo file)
		{
			string fileShare = SplitPath(file.g(), true);
			string resourcePath = SplitPath(file.g(), false);

			// A g() with no "/", or with nothing that P returns after it, is rejected before any
			// request.
			if (StringUtil.IsNullOrEmpty(resourcePath))
			{
				throw new AzureConfigException("Could not find resource path!");
			}

			connection.SetDirectory(fileShare);
			// args receives the client's events during the fetch, which is the path the downloaded
			// content takes.
			connection.AttachListener(args);
			connection.FetchFile(resourcePath);
		}

		public FilteredItemList<RemoteFileInfo> ListItems(RemoteFileInfo folder)
		{
			string fileShare = SplitPath(folder.g(), true);
			string resourcePath = SplitPath(folder.g(), false);
			connection.SetDirectory(fileShare);

			// Child entries get paths formed as the folder's g() plus "/" if missing, plus the
			// name. GetItemType equal to 0 is passed as the constructor's flag.
			string parentPath = folder.g();
			if (!parentPath.EndsWith("/"))
			{
				parentPath += "/";
			}

			FilteredItemList<RemoteFileInfo> files = ConnectionStringParser.BuildFileFilter(this.settings);

			try
			{
				// Lists again while the client reports a non-empty next marker; unnamed items are
				// skipped.
				do
				{
					connection.ListDirectory(resourcePath);

					for (int idx = 0; idx < connection.GetItemCount(); idx++)
					{
						string name = connection.GetItemName(idx);

						if (!StringUtil.IsNullOrEmpty(name))
						{
							long modified = !StringUtil.IsNullOrEmpty(connection.GetItemModified(idx)) ? DateTimeValue.D(connection.GetItemModified(idx)).YL() : -1;
							files.Add(new RemoteFileInfo(this.settings.GetStorageType(), parentPath + name, name, connection.GetItemType(idx) == 0, modified));
						}
					}
				} while (!StringUtil.IsNullOrEmpty(connection.GetNextMarker()));
			}
			catch (Exception e)
			{
				// Every failure is logged. One whose text contains "ResourceNotFound" returns the
				// entries gathered so far, and any other is rethrown as AzureConfigException.
				ConnectionStringParser.LogError(this.settings.GetLogger(), e);

				if (!StringUtil.Td(e).Contains("ResourceNotFound"))
				{
					throw new AzureConfigException(e);
				}
			}

			return files;
		}

		public void Flush()
		{
			if (args != null)
				args.U();
			connection.Commit();
		}

		/// <summary>
		/// Deletion is not carried out by this store and always reports false.
		/// </summary>
		public bool DeleteItem(RemoteFileInfo file)
		{
			return false;
		}

		public void CopyItem(RemoteFileInfo source, RemoteFileInfo target)
		{
			throw new AzureConfigException("The 'COPY' operation is not supported for this storage.");
		}

		public void MoveItem(RemoteFileInfo source, RemoteFileInfo target)
		{
			throw new AzureConfigException("The 'MOVE' operation is not supported for this storage.");
		}

		public void UploadItem(RemoteFileInfo target, BodyStream stream)
		{
			throw new AzureConfigException("The 'UPLOAD' operation is not supported for this storage.");
		}

		public void Close()
		{
			if (args != null)
				args.J();
			connection.Dispose();
		}
	}

	/// <summary>
	/// Uses file logging and its own certificate check only while no event listener has been
	/// attached; once one is attached, both calls go to that listener.
	/// </summary>
	sealed class LoggingHttpConnection : HttpConnection, ConnectionConfigurator.IFirewallConfigurable, ConnectionConfigurator.IProxyConfigurable, ConnectionConfigurator.ISslConfigurable, ConnectionConfigurator.ILogOptionSink
	{
		private readonly string sslServerCert;
		private readonly string logFile;
		private readonly ConnectionSettings settings;
		private readonly StringList<string> sensitiveParams;
		private IHttpEventListener eventListener;

		public LoggingHttpConnection(ConnectionSettings settings) {
			this.settings = settings;

			// SSLServerCert takes precedence, and SSLCert is used when it is empty.
			this.sslServerCert = StringUtil.IfEmpty(settings.GetAttribute("SSLServerCert"), settings.GetAttribute("SSLCert"));
			this.logFile = settings.GetAttribute("Logfile");
			this.sensitiveParams = ConnectionConfigurator.GetSensitiveUrlParams(settings);
		}

		/// <summary>
		/// value must implement IHttpEventListener or the cast throws. It becomes both
		/// eventListener here and the base listener, so the base relay methods reach it too.
		/// </summary>
		public void AttachListener(object value)
		{
			eventListener = (IHttpEventListener)value;
			SetListener(eventListener);
		}

		/// <summary>
		/// With no listener, nothing is logged unless Logfile is set.
		/// </summary>
		public override void OnLog(int level, string message, string logType)
		{
			if (eventListener == null)
			{
				if (!StringUtil.IsNullOrEmpty(this.logFile)) {
					ConnectionConfigurator.WriteHttpLog(this.settings, this.sensitiveParams, this.logFile, level, message, logType);
				}
			}
			else
			{
				eventListener.N(level, message, logType);
			}
		}

		/// <summary>
		/// With no listener and the certificate not yet accepted, BlobUploader.p decides using
		/// SSLServerCert and the log file. An RSBException there leaves the flag unchanged.
		/// </summary>
		public override void OnRawData(byte[] serverCert, string ownerName, string filterType, string logfile, bool[] setAcceptServerCert)
		{
			if (eventListener == null)
			{
				if (!setAcceptServerCert[0]) {
					try
					{
						setAcceptServerCert[0] = BlobUploader.p(this.sslServerCert, this.logFile, serverCert, false);
					}
					catch (RSBException e) {}
				}
			}
			else
			{
				eventListener.x(serverCert, ownerName, filterType, logfile, setAcceptServerCert);
			}
		}
	}

	/// <summary>
	/// Wraps NativeHttpClient so that each setter reports failures as ConnectionException.
	/// </summary>
	class HttpConnection : HttpClientBase, IConnectionSession, IConnectionOptions, IDisposable
	{
		public HttpConnection() : this(null)
		{

		}
		public HttpConnection(IHttpEventListener listener) : this(listener, null)
		{

		}

		NativeHttpClient client = null;
		IHttpEventListener listener = null;

		/// <summary>
		/// state defaults to this. The client starts with GZ(60), the same call SetTimeout makes,
		/// so 60 applies until SetTimeout changes it.
		/// </summary>
		public HttpConnection(IHttpEventListener listener, object state)
		{
			this.listener = listener;

			try
			{
				client = new NativeHttpClient(this, state == null ? this : state);
				client.O(0);
				client.k("");
				client.r(false);
				client.GZ(60);
			}
			catch (CryptoException e)
			{
			}
		}

		/// <summary>
		/// client is set to null after disposal, so a second call does nothing.
		/// </summary>
		public void Dispose()
		{
			if (client != null)
			{
				client.Dispose();
				client = null;
			}
		}

		public void SetListener(IHttpEventListener value)
		{
			listener = value;
		}

		public void SetAccessKey(String key)
		{
			try
			{
				client.s(key);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		public void SetAccount(String account)
		{
			try
			{
				client.w(account);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		public void ResetFirewall()
		{
			try
			{
				client.wB(new NativeAuthRequest());
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		public void SetFirewallType(int type)
		{
			try
			{
				client.tV().g(type);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		public void SetFirewallServer(String server)
		{
			try
			{
				client.tV().s(server);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		public void SetFirewallPassword(String password)
		{
			try
			{
				client.tV().U(password);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		public void SetFirewallPort(int port)
		{
			try
			{
				client.tV().P(port);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		public void SetFirewallUser(String user)
		{
			try
			{
				client.tV().e(user);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		public void SetProxy(String host, int port)
		{
			try
			{
				client.VG(new NativeProxySettings(host, port));
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		public void SetAuthScheme(int scheme)
		{
			try
			{
				client.iy().q(scheme);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		/// <summary>
		/// ToUpper makes the match case-insensitive, mapping BASIC through NEGOTIATE to schemes 0
		/// to 5. A null or unknown name raises CryptoException, which the catch rethrows as
		/// ConnectionException.
		/// </summary>
		public void SetProxyAuthTypeByName(String name)
		{
			try
			{
				if (name == null)
				{
					throw new CryptoException("The Enum string value can't be null.");
				}
				switch (name.ToUpper())
				{
					case "BASIC":
						SetAuthScheme(0);
						break;
					case "DIGEST":
						SetAuthScheme(1);
						break;
					case "PROPRIETARY":
						SetAuthScheme(2);
						break;
					case "NONE":
						SetAuthScheme(3);
						break;
					case "NTLM":
						SetAuthScheme(4);
						break;
					case "NEGOTIATE":
						SetAuthScheme(5);
						break;
					default:
						throw new CryptoException("The Enum string value '" + name + "' is invalid.");
				}
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		public void SetProxyUseSsl(bool useSsl)
		{
			try
			{
				client.iy().c(useSsl);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		public void SetProxyPassword(String password)
		{
			try
			{
				client.iy().F(password);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		public void SetProxyAuthMethod(int method)
		{
			try
			{
				client.iy().k(method);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		public void SetProxyUser(String user)
		{
			try
			{
				client.iy().V(user);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		public string GetNextMarker()
		{
			return client.r();
		}

		/// <summary>
		/// The item accessors index the list that client.n() returns from the latest listing; index
		/// must be below GetItemCount().
		/// </summary>
		public int GetItemCount()
		{
			return client.n().Count;
		}

		public string GetItemModified(int index)
		{
			return ((ResponseItem)client.n()[index]).g();
		}

		public string GetItemName(int index)
		{
			return ((ResponseItem)client.n()[index]).F();
		}

		public Int32 GetItemType(int index)
		{
			return ((ResponseItem)client.n()[index]).P();
		}

		public void SetDirectory(string directory)
		{
			try
			{
				client.r(directory);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		public void SetSslCertificateName(String name)
		{
			try
			{
				client.hT(new CertificateData(name));
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void SetSslCertificateBytes(byte[] data)
		{
			try
			{
				// The bytes are cloned, so changes the caller makes to the array afterwards do not
				// reach the certificate.
				client.hT(new CertificateData(data != null ? (Byte[])data.Clone() : null));
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void SetSslClientCertificate(int storeType, String store, String password, String subject)
		{
			try
			{
				client.EQ(new CertificateData(storeType, store, password, subject));
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void SetTimeout(int timeout)
		{
			try
			{
				client.GZ(timeout);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		/// <summary>
		/// Options are "Name=value" strings, as in Configure, and the client's reply is returned
		/// unchanged.
		/// </summary>
		public String SetOption(String option)
		{
			try
			{
				return ((ICryptoEngine)client).w(option);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void FetchFile(string path)
		{
			try
			{
				client.a(path);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void Commit()
		{
			try
			{
				client.Gj();
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		public void ListDirectory(string path)
		{
			try
			{
				client.P(path);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}

		/// <summary>
		/// Each event method below passes its arguments unchanged to listener when one is set and
		/// does nothing otherwise; LoggingHttpConnection overrides OnLog and OnRawData.
		/// </summary>
		public virtual void OnProgress(int percent)
		{
			if (listener != null)
			{
				listener.f(percent);
			}
		}
		public virtual void OnMessage(int code, string message)
		{
			if (listener != null)
			{
				listener.Y(code, message);
			}
		}
		public virtual void OnReceiveData(int offset, int length, bool[] cancel)
		{
			if (listener != null)
			{
				listener.dW(offset, length, cancel);
			}
		}

		public virtual void OnHeader(String field, String value)
		{
			if (listener != null)
			{
				listener.p(field, value);
			}
		}
		public virtual void OnLog(int level, string message, string logType)
		{
			if (listener != null)
			{
				listener.N(level, message, logType);
			}
		}

		public virtual void OnTransfer(int direction, long bytesTransferred, long total, int percent)
		{
			if (listener != null)
			{
				listener.xC(direction, bytesTransferred, total, percent);
			}
		}

		public virtual void OnRequestComplete(string owner, string filterType, string path, int code, string text, long size, string info)
		{
			if (listener != null)
			{
				listener.i(owner, filterType, path, code, text, size, info);
			}
		}

		public virtual void OnResponseHeader(String name, String value, String extra, int code)
		{
			if (listener != null)
			{
				listener.xR(name, value, extra, code);
			}
		}
		public virtual void OnRawData(byte[] serverCert, string ownerName, string filterType, string logfile, bool[] setAcceptServerCert)
		{
			if (listener != null)
			{
				listener.x(serverCert, ownerName, filterType, logfile, setAcceptServerCert);
			}
		}
		public virtual void OnWarning(string message)
		{
			if (listener != null)
			{
				listener.m(message);
			}
		}

		public virtual void OnStatus(int status)
		{
			if (listener != null)
			{
				listener.Y(status);
			}
		}

		public virtual void OnRecord(int index, long position, int length, byte[] data)
		{
			if (listener != null)
			{
				listener.x(index, position, length, data);
			}
		}
	}
}
