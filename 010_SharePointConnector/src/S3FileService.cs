using System;
using System.IO;
using System.Text;
using System.Net;
using System.Xml;

using System.Security.Cryptography;
using RSSBus;

using System.Collections.Generic;

namespace SharePointConnector
{
	/// <summary>
	///	The Amazon S3 provider implementation for the <see cref="RSBFileService"/> class.
	/// </summary>
	/// <source serviceprefix="s3" serviceservice="FileService" servicetype="Connection"/>
	/// <remarks>
	///		<p>
	///		This file service implementation provides a way to perform file operations against Amazon S3 buckets.
	///		The AccessKey and the SecretKey (or SharedKey) are required on the query string.
	///		</p>
	///		<p>
	///		You can access the root like so:
	///		</p>
	///		<p>
	///		<pre class="brush: csharp">
	///		s3://MyBucket?AccessKey=[your access key]&SecretKey=[your secret key]
	///		</pre>
	///		</p>
	///		<p>
	///		You can obtain the MyFile.txt file like so:
	///		</p>
	///		<p>
	///		<pre class="brush: csharp">
	///		s3://MyBucket/MyFile.txt?AccessKey=[your access key]&SecretKey=[your secret key]
	///		</pre>
	///		</p>
	///		<p>
	///		You can obtain the MyFolder folder like so:
	///		</p>
	///		<p>
	///		<pre class="brush: csharp">
	///		s3://MyBucket/MyFolder?AccessKey=[your access key]&SecretKey=[your secret key]
	///		</pre>
	///		</p>
	///		<p>
	///		An alternate URI structure is to append your bucket to the domain and use S3 over https:
	///		<pre class="brush: csharp">
	///		s3s://MyBucket.s3.amazonaws.com/MyFile.txt?AccessKey=[your access key]&SecretKey=[your secret key]
	///		</pre>
	///		</p>
	/// </remarks>
	internal sealed class S3FileService : RSBFileService
	{
        #region IRSBFileService Members

        /// <summary>
        /// <p>Retrieves the contents of the specified file.</p>
        /// </summary>
        /// <param name="spath">The file name  to retrieve the contents for.</param>
        /// <param name="sMode">The read mode associated with the stream.
        ///		<i>r</i> = read
        ///		<i>w</i> = write
        ///		<i>f</i> = force (create missing folders)
        ///		<i>+</i> = append
        /// </param>
        /// <param name="bBinary">Indicate if the stream should be acting in binary mode.</param>
        /// <returns>The stream containing the file contents.</returns>
        /// <exception cref="RSBException">The file could not be read.</exception>
        public Stream Open(string spath, string sMode, bool bBinary)
        {
			// The mode is checked before any URI parsing or request, so "rw" or "+" fails without
			// contacting S3.
			checkMode( sMode );

			S3Location location = CreateUri(spath);
			
			// With 'f' only the bucket root (path "/") gets a PUT, not each folder above the
			// object, and createPath ignores any failure of that call.
			if (sMode.IndexOf('f') >= 0)
			{
				createPath(location.GetBucketRoot());
			}

			Stream stream;
			// Any mode without 'r' opens a write stream; the upload finishes only when that stream
			// is disposed.
			if (sMode.IndexOf('r') >= 0)
			{
				S3Request s3op = new S3Request(location);
				stream = s3op.OpenReadStream();
			}
			else
			{
				stream = new S3WriteStream(location);
			}

			return stream;
        }

	
		/// <summary>
		/// Adding "w" sends Open down the write branch; a mode that already holds 'r' is then
		/// rejected by checkMode.
		/// </summary>
		public Stream OpenWrite(string spath, string _mode_, bool bBinary)
		{
			return this.Open(spath, _mode_ + "w", bBinary);
		}

        /// <summary>
        /// Moves a file to a new location.
        /// </summary>
        /// <param name="sSrcPath">The path to the source file or directory.</param>
        /// <param name="sDstPath">The path to the destination location.</param>
        /// <exception cref="RSBException">The file could not be moved.</exception>
        public void Move(string sSrcPath, string sDstPath)
        {
			S3Location srcLocation = CreateUri(sSrcPath);
			S3Location destLocation = CreateUri(sDstPath);

			S3Request ioRead = new S3Request(srcLocation);
            using (Stream inputStream = ioRead.OpenReadStream())
			{

				S3WriteStream ioWrite = new S3WriteStream(destLocation);
				// The inner using disposes the write stream first, which sends the PUT while the
				// GET response is still open.
				using (Stream outputStream = ioWrite)
				{
					// Copies in 4096-byte chunks. An empty source still yields an empty object,
					// because the write stream is disposed either way.
					byte[] buffer = new byte[4096];
					int len;
					while ((len = inputStream.Read(buffer, 0, buffer.Length)) > 0)
						outputStream.Write(buffer, 0, len);
				}
			}
			Delete(sSrcPath);
        }

        /// <summary>
        /// Deletes a file.
        /// </summary>
        /// <param name="spath">The path of the file to delete.</param>
        /// <exception cref="RSBException">The file could not be deleted.</exception>
        public void Delete(string spath)
        {
			S3Location location = CreateUri(spath);
			S3Request op = new S3Request(location);

			op.Delete2();
        }

        /// <summary>
        /// Creates a directory.
        /// </summary>
        /// <param name="spath">The full path of the directory which should be created.</param>
        /// <exception cref="RSBException">The directory could not be created.</exception>
        public void CreateDir(string spath)
        {
			S3Location location = CreateUri(spath);
			S3Request op = new S3Request(location);
			op.CreateDirectory();
        }

        /// <summary>
        /// Returns the file name from a resource URI.
        /// </summary>
        /// <param name="sPath">The URI of the resource.</param>
        /// <returns>The file component from the resource URI.</returns>
        public string GetFileName(string sPath)
        {
			Uri uri = new Uri(sPath);
			string fileName = System.IO.Path.GetFileName(uri.AbsolutePath);
			return fileName;
        }

        /// <summary>
        /// Returns the last modified date of the resource.
        /// </summary>
        /// <param name="path">The resource URI.</param>
        /// <returns>The date the resource was last modified.</returns>
        public long GetLastModified(string path)
        {
			S3Location location = CreateUri(path);
			S3Request op = new S3Request(location);

			HttpWebResponse response = op.Head();
			// The Last-Modified header is converted to local-time ticks before
			// TimeConverter.ToDWDate.
			long lastModified = TimeConverter.ToDWDate(response.LastModified.ToLocalTime().Ticks);

			return lastModified;
        }

		/// <summary>
		/// Best effort: any exception is swallowed so an existing or refused bucket root does not
		/// stop the open.
		/// </summary>
		private void createPath(S3Location location)
		{
			try
			{
				S3Request op = new S3Request(location);
				op.CreateDirectory();
			}
			catch (Exception)
			{
				return;
			}
		}
		
		/// <summary>
		/// Maps "s3" to http and "s3s" to https; other schemes pass through unchanged. The query,
		/// which carries the keys, is kept for S3Location.
		/// </summary>
		private S3Location CreateUri(string uriString)
		{
			//Maps the s3 and s3s schemes to http and https.
			UriBuilder uriBuilder = new UriBuilder(uriString);
			if (uriBuilder.Scheme == "s3")
			{
				uriBuilder.Scheme = Uri.UriSchemeHttp;
			}
			else if (uriBuilder.Scheme == "s3s")
			{
				uriBuilder.Scheme = Uri.UriSchemeHttps;
			}
			
			S3Location location = new S3Location(uriBuilder.ToString());
			return location;
		}

		private void checkMode(string mode)
		{
			// Only read+write and append are rejected; 'f' and any other characters pass.
			if (mode.IndexOf('r') >= 0 && mode.IndexOf('w') >= 0)
				throw new RSSBus.RSBException("s3:FileService", "Opening a file in Read/Write mode is not supported");

			if (mode.IndexOf('+') >= 0)
			{
				throw new RSSBus.RSBException("s3:FileService", "Append mode not supported at this time");
			}
				
		}

        #endregion

		/// <summary>
		/// A parsed S3 address: host, port, scheme, bucket, object path and keys. The string
		/// constructor throws RSBException when either key is missing.
		/// </summary>
		internal sealed class S3Location
		{
			private string host;
			private int port;
			private string scheme;
			private string bucket;
			private string secretKey;
			private string accessKey;
			private string subResource;
			private string contentType;
			private bool virtualHosted;
			private string path = "";

			public S3Location(string uriString)
			{
				Uri uri = new Uri(uriString);
				host = uri.Host;
				port = uri.Port;
				scheme = uri.Scheme;
				ParsePath(uri.AbsolutePath);
				ParseQuery(uri);
			}

			public S3Location()
			{
			}

			public string Bucket
			{
				get { return bucket; }
			}

			public string SecretKey
			{
				get { return secretKey; }
			}

			public string AccessKey
			{
				get { return accessKey; }
			}

			public string Path
			{
				get { return path; }
			}

			public string SubResource
			{
				get { return subResource; }
			}

			public string ContentType
			{
				get { return contentType; }
			}

			public bool VirtualHosted
			{
				get { return virtualHosted; }
			}

			public string QueryString()
			{
				// This value is used both in the request URI and in the canonicalized resource, so
				// the two match when signed.
				if (!string.IsNullOrEmpty(subResource))
				{
					return "?comp=" + SubResource;
				}
				return "";
			}

			/// <summary>
			/// The copy keeps host, port, scheme, bucket, virtual hosting and keys. It sets path to
			/// "/" and leaves contentType and subResource unset.
			/// </summary>
			public S3Location GetBucketRoot()
			{
				S3Location root = new S3Location();
				root.bucket = bucket;
				root.port = port;
				root.scheme = scheme;
				root.secretKey = secretKey;
				root.accessKey = AccessKey;
				root.host = host;
				root.virtualHosted = virtualHosted;
				root.path = "/";
				return root;
			}

			/// <summary>
			/// Keys from the input query are not carried into the request URI; only the comp
			/// sub-resource is.
			/// </summary>
			public Uri ToUri()
			{
				UriBuilder builder = new UriBuilder();
				if (!string.IsNullOrEmpty(scheme))
				{
					builder.Scheme = scheme;
				}
				builder.Host = host;
				builder.Port = port;
				builder.Path = path;
				builder.Query = QueryString();
				return builder.Uri;
			}

			/// <summary>
			/// Path keeps the whole absolute path. For path-style URIs the bucket is the first
			/// segment only when a second slash follows: "/MyBucket/MyFile.txt" gives "MyBucket",
			/// but "/MyBucket" leaves bucket null.
			/// </summary>
			private void ParsePath(string absolutePath)
			{
				virtualHosted = IsVirtualHostedBucket();
				path = absolutePath;
				if (!virtualHosted)
				{
					if (absolutePath.StartsWith("/"))
					{
						absolutePath = absolutePath.Substring(1);
					}
					int slash = absolutePath.IndexOf('/');
					if (slash > 0)
					{
						bucket = absolutePath.Substring(0, slash);
					}
				}
			}

			/// <summary>
			/// Besides the check, this sets bucket from the host prefix. For example,
			/// "MyBucket.s3.amazonaws.com" gives "MyBucket".
			/// </summary>
			private bool IsVirtualHostedBucket()
			{
				if (host.EndsWith(".s3.amazonaws.com", StringComparison.CurrentCultureIgnoreCase))
				{
					bucket = host.Substring(0, host.Length - ".s3.amazonaws.com".Length);
					return true;
				}
				return false;
			}

			private void ParseQuery(Uri uri)
			{
				// A later parameter overwrites an earlier one with the same name. SharedKey and
				// SecretKey fill the same field, and unknown names are ignored.
				ItemList parameters = QueryParameter.Parse(uri.Query, '&');
				foreach (QueryParameter parameter in parameters)
				{
					if (parameter.NameIs("ContentType"))
					{
						contentType = parameter.GetValue();
					}
					else if (parameter.NameIs("SharedKey") || parameter.NameIs("SecretKey"))
					{
						secretKey = parameter.GetValue();
					}
					else if (parameter.NameIs("AccessKey"))
					{
						accessKey = parameter.GetValue();
					}
				}

				if (string.IsNullOrEmpty(secretKey))
				{
					throw new RSSBus.RSBException("s3:FileService", "The AWS SecretKey is required on the query string");
				}
				if (string.IsNullOrEmpty(accessKey))
				{
					throw new RSSBus.RSBException("s3:FileService", "The AWS AccessKey is required on the query string");
				}
				// Spaces become '+' again, because a '+' in the key can arrive decoded as a space
				// from the query string.
				if (!string.IsNullOrEmpty(secretKey))
				{
					secretKey = secretKey.Replace(' ', '+');
				}
			}
		}

		/// <summary>
		/// Wraps one HttpWebRequest. The verb is set by the operation that is called, so each
		/// instance serves a single request.
		/// </summary>
		private sealed class S3Request
		{
			private HttpWebRequest request;
			private HttpWebResponse response;
			private S3Location location;

			public S3Request(S3Location location)
			{
				this.location = location;
				CreateRequest();
			}

			private void CreateRequest()
			{
				request = (HttpWebRequest)WebRequest.Create(location.ToUri());
				// Milliseconds: 500000 is 500 seconds.
				request.Timeout = 500000;
			}

			public Stream OpenReadStream()
			{
				request.Method = "GET";
				Send();
				return response.GetResponseStream();
			}

			public HttpWebResponse Head()
			{
				request.Method = "HEAD";
				Send();
				return response;
			}

			public Stream OpenWriteStream()
			{
				request.Method = "PUT";
				if (!string.IsNullOrEmpty(location.ContentType))
				{
					request.ContentType = location.ContentType;
				}
				// The date and signature go on before the body is opened, as a request's headers
				// may not change after that; Send then only asks for the response.
				request.Headers["x-amz-date"] = DateTime.UtcNow.ToString("R");
				Sign();
				return request.GetRequestStream();
			}

			public void Delete2()
			{
				request.Method = "DELETE";
				Send();
			}

			public void CreateDirectory()
			{
				request.Method = "PUT";
				request.Headers["x-amz-acl"] = "private";
				request.ContentLength = 0L;
				Send();
			}

			public void Send()
			{
				// x-amz-date is set before Sign, so it is included in the canonicalized amz
				// headers; the Date slot in the signed string stays empty. A write request has
				// both already (OpenWriteStream).
				if (request.Headers["x-amz-date"] == null)
				{
					request.Headers["x-amz-date"] = DateTime.UtcNow.ToString("R");
					Sign();
				}
				try
				{
					response = (HttpWebResponse)request.GetResponse();
				}
				catch (WebException ex)
				{
					throw CreateException(ex.Response);
				}
			}

			private void Sign()
			{
				if (!string.IsNullOrEmpty(location.SecretKey))
				{
					StringBuilder stringToSign = new StringBuilder();
					// Signed string: verb, empty Content-MD5, content type (empty when unset),
					// empty Date, amz headers, then resource. For example,
					// "DELETE\n\n\n\nx-amz-date:...\n/MyBucket/MyFile.txt".
					stringToSign.Append(request.Method).Append('\n').Append('\n').Append(request.ContentType).Append('\n').Append('\n').Append(GetCanonicalizedAmzHeaders()).Append(GetCanonicalizedResource());
					request.Headers["Authorization"] = "AWS " + location.AccessKey + ":" + ComputeSignature(stringToSign.ToString());
				}
			}

			private string GetCanonicalizedAmzHeaders()
			{
				List<string> amzHeaders = new List<string>();
				foreach (string key in request.Headers.Keys)
				{
					// Only header names that start with lowercase "x-amz-" are picked.
					if (key.StartsWith("x-amz-"))
					{
						amzHeaders.Add(key);
					}
				}
				// Sorted before lowercasing, using the default culture comparison.
				amzHeaders.Sort();

				StringBuilder result = new StringBuilder();
				for (int i = 0; i < amzHeaders.Count; i++)
				{
					string value = request.Headers[amzHeaders[i]];
					result.Append(amzHeaders[i].ToLower()).Append(':');
					// Leading whitespace is trimmed and line breaks are folded into spaces, so
					// each header yields exactly one line.
					value = value.TrimStart();
					value = value.Replace("\r\n", " ");
					value = value.Replace("\r", " ");
					value = value.Replace("\n", " ");
					result.Append(value).Append('\n');
				}
				return result.ToString();
			}

			/// <summary>
			/// Example: bucket "MyBucket" in the host with path "/MyFile.txt" gives
			/// "/MyBucket/MyFile.txt", plus "?comp=..." when a sub-resource is set. A path-style
			/// path already starts with the bucket, so it is taken as it is.
			/// </summary>
			private string GetCanonicalizedResource()
			{
				string resource = location.VirtualHosted ? "/" + location.Bucket : "";
				string path = location.Path;
				if (!string.IsNullOrEmpty(path))
				{
					if (!path.StartsWith("/"))
					{
						resource += '/';
					}
					resource += path;
				}
				return resource + location.QueryString();
			}

			private string ComputeSignature(string stringToSign)
			{
				Console.WriteLine(stringToSign);
				byte[] key = Encoding.UTF8.GetBytes(location.SecretKey);
				using (HMACSHA1 hmac = new HMACSHA1(key))
				{
					byte[] data = Encoding.UTF8.GetBytes(stringToSign);
					return Convert.ToBase64String(hmac.ComputeHash(data));
				}
			}

			/// <summary>
			/// Reads the XML error body: the Code element (either case), then the Message that
			/// follows. The result is "(Code) Message", or "() " when no Code element is found.
			/// </summary>
			private Exception CreateException(WebResponse errorResponse)
			{
				string code = null;
				string message = null;
				using (Stream stream = errorResponse.GetResponseStream())
				{
					using (XmlTextReader reader = new XmlTextReader(stream) { DtdProcessing = DtdProcessing.Ignore })
					{
						while (reader.Read())
						{
							if (reader.NodeType == XmlNodeType.Element && (reader.LocalName == "code" || reader.LocalName == "Code"))
							{
								code = reader.ReadElementContentAsString();
								// ReadElementContentAsString leaves the reader past the end tag;
								// if it is not then on an element, it skips ahead to the Message
								// sibling.
								if (reader.NodeType != XmlNodeType.Element)
								{
									reader.ReadToNextSibling("Message");
								}
								message = reader.ReadElementContentAsString();
							}
						}
					}
				}
				return new RSSBus.RSBException("s3:FileService", string.Format("({0}) {1}", code, message));
			}
		}

		/// <summary>
		/// Forwards writes to the PUT body. The response, and any S3 error, comes only on Dispose.
		/// </summary>
		private sealed class S3WriteStream : Stream
		{
			private S3Request request;
			private Stream stream;

			public S3WriteStream(S3Location location)
			{
				request = new S3Request(location);
				stream = request.OpenWriteStream();
			}

			protected override void Dispose(bool disposing)
			{
				// The body must be closed before the response is requested. Nulling the stream
				// means a second Dispose sends nothing.
				if (disposing && stream != null)
				{
					stream.Close();
					request.Send();
					stream = null;
				}
			}

			public override int EndRead(IAsyncResult asyncResult)
			{
				return stream.EndRead(asyncResult);
			}

			public override void EndWrite(IAsyncResult asyncResult)
			{
				stream.EndWrite(asyncResult);
			}

			public override void Flush()
			{
				stream.Flush();
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				return stream.Read(buffer, offset, count);
			}

			public override int ReadByte()
			{
				return stream.ReadByte();
			}

			public override long Seek(long offset, SeekOrigin origin)
			{
				return stream.Seek(offset, origin);
			}

			public override void SetLength(long value)
			{
				stream.SetLength(value);
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				stream.Write(buffer, offset, count);
			}

			public override void WriteByte(byte value)
			{
				stream.WriteByte(value);
			}

			public override bool CanRead
			{
				get { return stream.CanRead; }
			}

			public override bool CanSeek
			{
				get { return stream.CanSeek; }
			}

			public override bool CanWrite
			{
				get { return stream.CanWrite; }
			}

			public override long Length
			{
				get { return stream.Length; }
			}

			public override long Position
			{
				get { return stream.Position; }
				set { stream.Position = value; }
			}
		}
	}
}
