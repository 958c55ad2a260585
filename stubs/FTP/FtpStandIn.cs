// Stand-in for the FTP server that part 010_SharePointConnector reads through an ftp:// URI.
// A TcpListener on 127.0.0.1 (free port chosen at run time) that keeps its files in memory by
// path ("/data/people.json") and signs in one user (User, Password) to its Home folder. It answers USER, PASS, PWD,
// CWD (to a folder that holds files), TYPE, PASV, LIST (the folder's files and subfolders, in the
// Unix listing form), RETR (a file; 550 when there is none) and QUIT; 530 before the sign-in, 502
// to any other command. Each connection is served on its own thread.
// With a Certificate it speaks TLS: AUTH TLS (before the sign-in; refused with 530 without a
// certificate), PBSZ, and PROT P for TLS on the data connections too. With ClientCertificateHash
// set, a TLS session needs the client certificate of that hash (the session is ended otherwise).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Stubs.Ftp {
  public sealed class FtpStandIn : IDisposable {
    private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
    public string User = "ftpuser";
    public string Password = "ftp-secret";
    public string Home = "/";
    public X509Certificate2 Certificate;
    public string ClientCertificateHash;

    public FtpStandIn() {
      listener.Start();
      new Thread(Accept) { IsBackground = true }.Start();
    }

    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    public void Dispose() {
      listener.Stop();
    }

    private void Accept() {
      try {
        while (true) {
          TcpClient client = listener.AcceptTcpClient();
          new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
      } catch (SocketException) {
        // The listener was stopped.
      } catch (ObjectDisposedException) {
      }
    }

    private void Serve(TcpClient client) {
      using (client)
      using (Stream stream = client.GetStream()) {
        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
        StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
        writer.WriteLine("220 Ready.");
        string user = null, folder = Home;
        bool signedIn = false, privateData = false;
        TcpListener passive = null;
        for (string line = reader.ReadLine(); line != null; line = reader.ReadLine()) {
          string command = line.Split(' ')[0].ToUpperInvariant();
          string argument = line.Length > command.Length ? line.Substring(command.Length + 1) : "";
          if (command == "AUTH" && Certificate != null && !(stream is SslStream)) {
            writer.WriteLine("234 Starting TLS.");
            Stream secured = Secure(stream);
            if (secured == null) return;
            reader = new StreamReader(secured, Encoding.ASCII);
            writer = new StreamWriter(secured, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
          } else if (command == "PBSZ" || (command == "PROT" && Certificate != null)) {
            privateData = command == "PROT" ? argument.ToUpperInvariant() == "P" : privateData;
            writer.WriteLine("200 " + command + " set.");
          } else if (command == "USER") {
            user = argument;
            writer.WriteLine("331 Password required.");
          } else if (command == "PASS") {
            signedIn = user == User && argument == Password;
            writer.WriteLine(signedIn ? "230 Signed in." : "530 Login incorrect.");
          } else if (command == "QUIT") {
            writer.WriteLine("221 Goodbye.");
            return;
          } else if (!signedIn) {
            writer.WriteLine("530 Not logged in.");
          } else if (command == "PWD") {
            writer.WriteLine("257 \"" + folder + "\" is the current directory.");
          } else if (command == "CWD") {
            string path = Resolve(folder, argument);
            bool exists = path == "/" || Files.Keys.Any(f => f.StartsWith(path + "/"));
            folder = exists ? path : folder;
            writer.WriteLine(exists ? "250 \"" + path + "\" is the current directory." : "550 No such directory.");
          } else if (command == "TYPE") {
            writer.WriteLine("200 Type set.");
          } else if (command == "PASV") {
            passive = new TcpListener(IPAddress.Loopback, 0);
            passive.Start();
            int port = ((IPEndPoint)passive.LocalEndpoint).Port;
            writer.WriteLine("227 Entering Passive Mode (127,0,0,1," + (port / 256) + "," + (port % 256) + ").");
          } else if ((command == "RETR" || command == "LIST") && passive != null) {
            string path = Resolve(folder, argument);
            byte[] data;
            if (command == "LIST") {
              data = Encoding.UTF8.GetBytes(Listing(path));
            } else if (!Files.TryGetValue(path, out data)) {
              writer.WriteLine("550 No such file.");
              continue;
            }
            writer.WriteLine("150 Opening data connection.");
            using (TcpClient transfer = passive.AcceptTcpClient())
            using (Stream channel = privateData ? Secure(transfer.GetStream()) : transfer.GetStream()) {
              if (channel != null) channel.Write(data, 0, data.Length);
            }
            passive.Stop();
            passive = null;
            writer.WriteLine("226 Transfer complete.");
          } else {
            writer.WriteLine("502 Command not implemented.");
          }
        }
      }
    }

    /// <summary>The stream under TLS with the Certificate, and the client's certificate checked when asked for; null when the handshake fails.</summary>
    private Stream Secure(Stream stream) {
      SslStream tls = new SslStream(stream, true, (sender, presented, chain, errors) => ClientCertificateHash == null || (presented != null && presented.GetCertHashString() == ClientCertificateHash));
      try {
        tls.AuthenticateAsServer(Certificate, ClientCertificateHash != null, System.Security.Authentication.SslProtocols.Tls12, false);
        return tls;
      } catch (Exception) {
        return null;
      }
    }

    /// <summary>The path the argument names, from the current folder; without a trailing slash.</summary>
    private static string Resolve(string folder, string argument) {
      string path = argument.StartsWith("/") ? argument : folder.TrimEnd('/') + "/" + argument;
      return path.Length > 1 ? path.TrimEnd('/') : path;
    }

    /// <summary>The folder's files and subfolders, one Unix listing line each.</summary>
    private string Listing(string path) {
      string prefix = path.TrimEnd('/') + "/";
      StringBuilder listing = new StringBuilder();
      foreach (string name in Files.Keys.Where(f => f.StartsWith(prefix)).Select(f => f.Substring(prefix.Length)).Select(n => n.Contains("/") ? n.Substring(0, n.IndexOf('/')) + "/" : n).Distinct()) {
        bool isFolder = name.EndsWith("/");
        listing.Append((isFolder ? "drwxr-xr-x" : "-rw-r--r--") + " 1 ftp ftp " + (isFolder ? 0 : Files[prefix + name].Length) + " Jan 01 00:00 " + name.TrimEnd('/') + "\r\n");
      }
      return listing.ToString();
    }
  }
}
