/*
 * Configures a storage connection from ConnectionSettings and routes its certificate and log
 * callbacks. The constructor works in a fixed order. It stores the settings and derived fields,
 * chooses the storage kind, and applies fixed options, pass-through properties, credentials and
 * optional attributes. It then registers the connection and runs the logging, proxy, firewall and
 * SSL configurators. Once SetResponseHandler has been called, ProcessChunk and HandleError forward
 * to that handler; before that, certificates are checked with the SSLServerCert value and messages
 * go to the Logfile.
 */
using System;
using RSSBus;

namespace SharePointConnector {
	internal class StorageConnection : ConnectorBase2, ConnectionConfigurator.IFirewallConfigurable, ConnectionConfigurator.IProxyConfigurable, ConnectionConfigurator.ISslConfigurable, ConnectionConfigurator.ILogOptionSink {
		private readonly string sslServerCert;
		private readonly string logFile;
		private readonly ConnectionSettings settings;
		private readonly StringList<string> sensitiveParams;
		public StorageConnection(ConnectionSettings connectionSettings) {
			responseHandler = null;
			// settings must be assigned before SetOptionIfPresent runs below, because that helper
			// reads the field rather than a parameter.
			settings = connectionSettings;
			sslServerCert = StringUtil.IfEmpty(connectionSettings.GetAttribute("SSLServerCert"), connectionSettings.GetAttribute("SSLCert"));
			logFile = connectionSettings.GetAttribute("Logfile");
			sensitiveParams = ConnectionConfigurator.GetSensitiveUrlParams(connectionSettings);
			this.ConfigureStorageType(connectionSettings);
			SetOption("UserAgent=EvdeFen Data Provider Engine - www.evdefen.com - Accepts: gzip");
			SetOption("FollowRedirects=1");
			SetOption(string.Concat("KeepAlive=", StringUtil.Yz(StringUtil.ToBool(connectionSettings.GetConnectionProperty("UseHTTPKeepAlive"), true))));
			SetOption("SimpleUploadLimit=-1");
			// Every property not excluded by IsPassThroughProperty is forwarded as name=value,
			// with an empty string used when the property has no value.
			ItemEnumerator<string> properties = connectionSettings.ListProperties().c();
			try {
				while (properties.MoveNext()) {
					string name = properties.Current;
					if (IsPassThroughProperty(name)) {
						SetOption(string.Concat(name, "=", connectionSettings.GetPropertyOrDefault(name, "")));
					}
				}
			} finally {
				if (properties != null) {
					((System.IDisposable)properties).Dispose();
				}
			}
			// Timeout defaults to 60 when the attribute is absent.
			this.pk(connectionSettings.GetIntAttribute("Timeout", 60));
			l(connectionSettings.GetAttribute("AccessKey"));
			this.pr(connectionSettings.GetAttribute("SecretKey"));
			SetOptionIfPresent("Region", "Region");
			// The SecurityToken attribute is sent under the option name SessionToken.
			SetOptionIfPresent("SecurityToken", "SessionToken");
			SetOptionIfPresent("UseVirtualHosting", "UseVirtualHosting");
			// When StringUtil.q() is true, StringUtil.SU is given the settings context and the
			// connection is switched to the platform HTTP client.
			if (StringUtil.q()) {
				StringUtil.SU(connectionSettings.GetContext(), null);
				SetOption("UsePlatformHTTPClient=true");
			}
			// Only a non-empty EncryptionPassword reaches t; otherwise t is never called.
			if (!StringUtil.IsNullOrEmpty(connectionSettings.GetAttribute("EncryptionPassword"))) {
				this.t(connectionSettings.GetAttribute("EncryptionPassword"));
			}
			ConnectionRegistry.U(connectionSettings.GetContext(), this);
			// The configurators receive this object through the interfaces it implements.
			ConnectionConfigurator.ConfigureLogging(this, connectionSettings);
			ConnectionConfigurator.ConfigureProxy(this, connectionSettings);
			ConnectionConfigurator.ConfigureFirewall(this, connectionSettings);
			ConnectionConfigurator.ConfigureSsl(this, connectionSettings);
		}
		private TransferResponse responseHandler;
		public void SetResponseHandler(object handler) {
			// The cast throws InvalidCastException for any non-null object that is not a
			// TransferResponse, while null clears the handler and is passed on to V.
			responseHandler = (TransferResponse)handler;
			this.V(responseHandler);
		}
		public override void ProcessChunk(byte[] certEncoded, string certSubject, string certIssuer, string status, bool[] accept) {
			if (responseHandler != null) {
				responseHandler.x(certEncoded, certSubject, certIssuer, status, accept);
			} else {
				// accept is a one-element flag array. A value that is already true is left alone,
				// and an RSBException from the check leaves it false.
				if (!accept[0]) {
					try {
						accept[0] = BlobUploader.p(sslServerCert, logFile, certEncoded, false);
					} catch (RSSBus.RSBException) {}
				}
			}
		}
		public override void HandleError(int level, string message, string logType) {
			if (responseHandler != null) {
				responseHandler.N(level, message, logType);
			} else {
				// Without a handler, messages are dropped unless Logfile is set, and each write
				// also receives the sensitive parameter list gathered in the constructor.
				if (!StringUtil.IsNullOrEmpty(logFile)) {
					ConnectionConfigurator.WriteHttpLog(settings, sensitiveParams, logFile, level, message, logType);
				}
			}
		}
		private void ConfigureStorageType(ConnectionSettings connectionSettings) {
			// url is taken from StorageBaseURL and CustomURL through StringUtil.IfEmpty.
			string url = StringUtil.IfEmpty(connectionSettings.GetAttribute("StorageBaseURL"), connectionSettings.GetAttribute("CustomURL"));
			// Each branch calls pt with a fixed number, and any kind not listed here leaves pt
			// uncalled.
			if (connectionSettings.GetStorageType() == EntryKind.AmazonS3) {
				this.pt(0);
				if (!StringUtil.IsNullOrEmpty(url)) {
					// For AmazonS3 the URL option is set only when a url is given.
					SetOption("URL=" + url);
				}
			} else if (connectionSettings.GetStorageType() == EntryKind.S3Compatible) {
				this.pt(255);
				// S3Compatible always sets URL, even when it is empty, and a null url makes the
				// StartsWith call below throw a NullReferenceException.
				SetOption("URL=" + url);
				// Reads the merged url, so a connection that only has CustomURL is handled too.
				this.py(url.StartsWith("https://"));
			} else if (connectionSettings.GetStorageType() == EntryKind.Wasabi) {
				this.pt(3);
			} else if (connectionSettings.GetStorageType() == EntryKind.Oracle) {
				this.pt(8);
				// OracleNamespace is sent even when the attribute is absent, because concatenating
				// null yields "OracleNamespace=".
				SetOption("OracleNamespace=" + connectionSettings.GetAttribute("OracleNamespace"));
			} else if (connectionSettings.GetStorageType() == EntryKind.Linode) {
				this.pt(7);
			}
		}
		private void SetOptionIfPresent(string attribute, string option) {
			// The option is set only for a non-empty value; for example, a Region of "eu-west-1"
			// gives "Region=eu-west-1".
			string value = settings.GetAttribute(attribute);
			if (!StringUtil.IsNullOrEmpty(value)) {
				SetOption(option + "=" + value);
			}
		}

		private bool IsPassThroughProperty(string name) {
			// string.Equals is ordinal and case-sensitive, so "accesskey" is skipped but
			// "AccessKey" would pass through, while StorageBaseURL is matched only in that mixed
			// case.
			bool passThrough = !name.Equals("accesskey") && !name.Equals("secretkey") && !name.Equals("remotepath") && !name.Equals("user") && !name.Equals("password") && !name.Equals("url") && !name.Equals("StorageBaseURL") && !name.Equals("remotefile");
			return passThrough;
		}
	}
}
