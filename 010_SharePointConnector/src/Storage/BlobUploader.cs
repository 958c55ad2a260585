using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace SharePointConnector
{
	/// <summary>
	/// BlobUploader: compile-level declaration; members are added from its callers.
	/// </summary>
	internal static class BlobUploader
	{
		public static bool c(RSSBus.RSBContext arg0, byte[] arg1, bool arg2)
		{
			throw new System.NotImplementedException("BlobUploader.c");
		}

		/// <summary>
		/// The check of a server certificate (arg2) that the framework does not trust: accepted when
		/// it is already (arg3), when the SSLServerCert setting (arg0) is "*" or when it names this
		/// certificate (its file, or its PEM or DER text, as the clients take it). A refusal is
		/// written to the log file (arg1); an SSLServerCert that names no certificate is refused with
		/// an RSBException.
		/// </summary>
		public static bool p(string arg0, string arg1, byte[] arg2, bool arg3)
		{
			if (arg3 || arg0 == "*")
				return true;
			X509Certificate2 certificate = new X509Certificate2(arg2);
			bool match;
			try
			{
				match = !StringUtil.IsNullOrEmpty(arg0) && HttpExecution.ServerCertificate(new CertificateData(StringUtil.z(arg0) ? (object) arg0 : StringUtil.Tr(arg0))).GetCertHashString() == certificate.GetCertHashString();
			}
			catch (Exception ex) when (ex is CryptographicException || ex is FormatException)
			{
				throw new RSSBus.RSBException("", "The SSLServerCert value names no certificate: " + ex.Message);
			}
			if (!match && !StringUtil.IsNullOrEmpty(arg1))
				LogManager.h(arg1).O(1, "The server certificate " + certificate.Subject + " was refused: it is not trusted and SSLServerCert does not name it.");
			return match;
		}

		public static bool Upload(RSSBus.RSBContext arg0, byte[] arg1, bool arg2)
		{
			throw new System.NotImplementedException("BlobUploader.Upload");
		}
	}
}
