using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace SharePointConnector
{
	/// <summary>
	/// The FTP client over the framework's FtpWebRequest: host (Ef), port (wy), user (Wa),
	/// password (Wg), remote path (WO) and file (Ws), encryption mode (hC, 3 is none) and timeout
	/// in seconds (GZ) are kept; O lists the remote path into Pr, q downloads the remote file and
	/// hands its bytes to the connection's transfer event. Each request logs in anew, so nothing
	/// is held open. The members no job calls stay compile-level declarations.
	/// </summary>
	internal class lpa : ICryptoEngine
	{
		private readonly FtpConnection connection;
		private string host = "", user = "", password = "", path = "", file = "";
		private int port = 21, mode = 3, timeout = 60;
		private readonly ArrayList entries = new ArrayList();

		public lpa(SharePointConnector.FtpConnection arg0, object arg1)
		{
			connection = arg0;
		}

		private FtpWebResponse Send(string method, string remote)
		{
			FtpWebRequest request = (FtpWebRequest) WebRequest.Create(new UriBuilder("ftp", host, port, remote).Uri);
			request.Method = method;
			request.Credentials = new NetworkCredential(StringUtil.xw(user) ? "anonymous" : user, password ?? "");
			request.EnableSsl = mode != 3;
			request.Timeout = timeout * 1000;
			try
			{
				return (FtpWebResponse) request.GetResponse();
			}
			catch (WebException ex)
			{
				throw new CryptoException(ex.Message);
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

		public void EQ(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("lpa.EQ");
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

		public void hT(SharePointConnector.CertificateData arg0)
		{
			throw new System.NotImplementedException("lpa.hT");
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

		/// <summary>Lists the remote path (a Unix listing: a "d" first marks a directory, the name follows the date).</summary>
		public void O()
		{
			entries.Clear();
			using (StreamReader reader = new StreamReader(Send(WebRequestMethods.Ftp.ListDirectoryDetails, path).GetResponseStream()))
			{
				for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
				{
					Match entry = Regex.Match(line, @"^(\S)\S*(?:\s+\S+){7}\s(.+)$");
					if (entry.Success)
						entries.Add(new lpQ(entry.Groups[2].Value, entry.Groups[1].Value == "d"));
				}
			}
		}

		public void P(SharePointConnector.NativeStream arg0)
		{
			throw new System.NotImplementedException("lpa.P");
		}

		public System.Collections.ArrayList Pr()
		{
			return entries;
		}

		/// <summary>Downloads the remote file; its bytes go whole to the connection's transfer event.</summary>
		public void q()
		{
			if (StringUtil.xw(file))
				throw new CryptoException("Please specify a remote file.");
			MemoryStream data = new MemoryStream();
			using (Stream body = Send(WebRequestMethods.Ftp.DownloadFile, path.TrimEnd('/') + "/" + file).GetResponseStream())
				body.CopyTo(data);
			connection.OnBlock(1, data.Length, 100, data.ToArray());
		}

		public void t(string arg0)
		{
			throw new System.NotImplementedException("lpa.t");
		}

		public FirewallOptions tV()
		{
			throw new System.NotImplementedException("lpa.tV");
		}

		public void U()
		{
			throw new System.NotImplementedException("lpa.U");
		}

		public void Wa(string arg0)
		{
			user = arg0;
		}

		public void wB(SharePointConnector.NativeAuthRequest arg0)
		{
			throw new System.NotImplementedException("lpa.wB");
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

		/// <summary>Options (MaskSensitive, LogLevel, ...) change nothing in this client.</summary>
		public string w(string arg0)
		{
			return "";
		}

		object ICryptoEngine.J()
		{
			throw new System.NotImplementedException("lpa.J");
		}
	}
}
