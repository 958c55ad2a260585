/*
 * Lists ADLS Gen2 paths one directory level deep and builds the Shared Key signature for Gen2
 * requests. AdlGen2DirectoryLister pages through the filesystem listing with the x-ms-continuation
 * header. Each JSON response is fed to a JsonItemParser whose IJsonOperation callback forwards to
 * ProcessOutput, which turns items into RemoteFileInfo keys under the requested root.
 * AdlGen2RequestUtil builds the canonical string that DataLakeRequestSender signs with the account
 * key, and it also composes filesystem-relative paths and endpoint base URLs.
 */
using System;
using System.Collections.Generic;
using RSSBus;
using System.Security.Cryptography;

namespace SharePointConnector
{
    //// <summary>
    //// ADLS Gen2 directory listing implementation
    //// </summary>
    sealed class AdlGen2DirectoryLister : IJsonOperation
    {
        /// <summary>
        /// The requested root with exactly one trailing slash, or empty for the filesystem root; it
        /// is prefixed to every result key.
        /// </summary>
        private string rootPrefix;
        private readonly DataLakeRequestSender sender;
        private readonly ConnectionSettings settings;

        /// <summary>
        /// Set when an item named like the root itself is not a directory, meaning the root path is
        /// a file.
        /// </summary>
        private bool rootIsFile;

        private FilteredItemList<RemoteFileInfo> results;
        /// <summary>
        /// Set by BuildQuery whenever a directory is requested; it tells ProcessOutput to keep only
        /// the last segment of each returned name.
        /// </summary>
        private bool stripParent = false;

        //// <summary>
        //// public constructor
        //// </summary>
        //// <param name="sender">request sender</param>
        public AdlGen2DirectoryLister(DataLakeRequestSender sender, ConnectionSettings settings)
        {
            this.sender = sender;
            this.settings = settings;
        }

        public FilteredItemList<RemoteFileInfo> ListPaths(string root) 
        {
            results = ConnectionStringParser.BuildFileFilter(settings);
            if (!StringUtil.IsNullOrEmpty(root))
            {
                // For example, 'data' and 'data/' both give 'data/'.
                rootPrefix = root.EndsWith("/") ? root : root + "/";
            }
            else
            {
                rootPrefix = "";
            }

            string continuation = null;
            string fileSystemPath = AdlGen2RequestUtil.BuildPath(settings.GetProperty("ADLGen2FileSystem"), "", false);
            // One request is sent per page. The continuation header of each response, if present,
            // goes with the next request, and the loop ends on the first response without it.
            do
            {
                string requestUrl = settings.GetProperty("ADLGen2Domain") + fileSystemPath + BuildQuery(root, continuation);
                string response = sender.SendRequest(settings.GetItem(), requestUrl, settings.GetProperty("ADLGen2Account"), "GET", null);

                continuation = null;
                HeaderMap responseHeaders = sender.GetResponseHeaders();
                if (responseHeaders != null && responseHeaders.ContainsKey("x-ms-continuation"))
                {
                    continuation = (string)responseHeaders.w("x-ms-continuation");
                }

                JsonItemParser parser = new JsonItemParser(settings.GetContext());
                parser.b(this);
                parser.w(response, "/json/paths/");
            } while (continuation != null);

            // When the root was found to be a file and results.QG() returns 1, a freshly built
            // filter list is returned in place of the entry for the file itself.
            if (rootIsFile && results.QG() == 1)
            {
                return ConnectionStringParser.BuildFileFilter(settings);
            }

            return results;
        }

        #region IJsonOperation members

        void IJsonOperation.xH(RSBContext obj) { ProcessOutput(obj); }

        public void ProcessOutput(RSBContext obj)
        {
            RSSBus.RSBItem item = obj.GetOutputItem();
            bool isDirectory = StringUtil.ToBool(item.GetAttr("isDirectory"), false);

            String name = item.GetAttr("name");
            // With stripParent set, 'data/sub/x.txt' becomes 'x.txt'. A name without '/' stays
            // whole, because LastIndexOf gives -1 and Substring starts at 0.
            String relativeName = stripParent ? name.Substring(name.LastIndexOf('/') + 1) : name;

            // For example, root 'data/f.txt' gives prefix 'data/f.txt/'; a non-directory item
            // named 'data/f.txt' ends with it, so the root is a file.
            if (rootPrefix.EndsWith(name + "/") && !isDirectory)
            {
                rootIsFile = true;
            }

            string key = rootPrefix + relativeName;

            // Directory keys get a trailing slash: with root 'data', directory 'sub' gives
            // 'data/sub/' and file 'x.txt' gives 'data/x.txt'.
            if (isDirectory)
            {
                key += "/";
            }

            // The value is passed through DateTimeValue.D(...).YL(), with -1 when lastmodified is
            // missing.
            long modifiedTime = !StringUtil.IsNullOrEmpty(item.GetAttr("lastmodified")) ? DateTimeValue.D(item.GetAttr("lastmodified")).YL() : -1;

            // Every entry gets the AzureDataLakeGen2Directory kind; only the file flag separates
            // files from directories.
            results.Add(new RemoteFileInfo(EntryKind.AzureDataLakeGen2Directory, key, relativeName, !isDirectory, modifiedTime));
        }

        #endregion

        private string BuildQuery(string path, string continuation)
        {
            // '/' is treated as the filesystem root, which sends no directory parameter.
            if (path.Equals("/"))
            {
                path = "";
            }

            StringList<NameValuePair> attributes = new StringList<NameValuePair>();
            // These three parameters go on every page; recursive=false limits the listing to
            // direct children.
            attributes.Add(new NameValuePair("recursive", "false"));
            attributes.Add(new NameValuePair("resource", "filesystem"));
            attributes.Add(new NameValuePair("timeout", "901"));

            // Later pages of a directory listing send the directory and the continuation together.
            // The first page sends the directory with its trailing slash removed, and root
            // listings send only the continuation when there is one.
            if (!StringUtil.IsNullOrEmpty(path) && !StringUtil.IsNullOrEmpty(continuation))
            {
                stripParent = true;
                attributes.Add(new NameValuePair("continuation", continuation));
                attributes.Add(new NameValuePair("directory", path));
            }
            else if (!StringUtil.IsNullOrEmpty(path))
            {
                stripParent = true;
                attributes.Add(new NameValuePair("directory", AdlGen2RequestUtil.TrimTrailingSlash(path)));
            }
            else if (!StringUtil.IsNullOrEmpty(continuation))
            {
                attributes.Add(new NameValuePair("continuation", continuation));
            }

            string requestUrl;
            // The result of TableLookup.UQ is what ListPaths appends after the filesystem path.
            requestUrl = TableLookup.UQ(attributes);

            return requestUrl;
        }
    }

    //// ADLS Gen2 authentication helper methods
    //// This helps creation of Shared Key, other authentication methods could also be used
    sealed class AdlGen2RequestUtil
    {
        /// <summary>
        /// Only method, Content-Length and Content-Type are filled in; every other standard header
        /// slot is passed as empty.
        /// </summary>
        private static string BuildStringToSign(string sAccount, String surl, string method, string contentLength, string contentType, HeaderMap extraHeaders)
        {
            string toSign = BuildCanonicalizedString(sAccount, surl, method, "", "", contentLength, "", contentType, "", "", "", "", "", "", extraHeaders);
            return toSign;
        }

        /// <summary>
        /// Builds the string in a fixed order. First come twelve standard header values, each ended
        /// by a newline. Next come the extraHeaders as 'name:value' lines, then '/' and the
        /// account, then '/' and the path when it is not empty. Last, each query pair is added as a
        /// newline and 'name:value'.
        /// </summary>
        private static string BuildCanonicalizedString(string sAccount, String surl, string method, string contentEncoding, string contentLanguage, string contentLength, string contentMD5, string contentType, string date, string ifModifiedSince, string ifMatch, string ifNoneMatch, string ifUnmodifiedSince, string range, HeaderMap extraHeaders)
        {
            PathBuilder canonicalization = new PathBuilder();
            addCanonicalizedElement(canonicalization, method);
            addCanonicalizedElement(canonicalization, contentEncoding);
            addCanonicalizedElement(canonicalization, contentLanguage);
            addCanonicalizedElement(canonicalization, contentLength);
            addCanonicalizedElement(canonicalization, contentMD5);
            addCanonicalizedElement(canonicalization, contentType);
            addCanonicalizedElement(canonicalization, date);
            addCanonicalizedElement(canonicalization, ifModifiedSince);
            addCanonicalizedElement(canonicalization, ifMatch);
            addCanonicalizedElement(canonicalization, ifNoneMatch);
            addCanonicalizedElement(canonicalization, ifUnmodifiedSince);
            addCanonicalizedElement(canonicalization, range);

			if (extraHeaders != null)
            {
				string[] keys = StringUtil.YT(extraHeaders);
				foreach (String key in keys)
				{
					addCanonicalizedElement(canonicalization, key, (String)extraHeaders.w(key));
				}
            }

			String uriPath = new FileReader(surl).F();

			// The leading slash is dropped because '/' is already appended before the path.
			if (!StringUtil.IsNullOrEmpty(uriPath) && uriPath.StartsWith("/"))
                uriPath = uriPath.Substring(1);
			
			canonicalization.mA("/").mA(sAccount);
			if (!StringUtil.IsNullOrEmpty(uriPath))
				canonicalization.mA("/").mA(StringUtil.xM(uriPath));

            StringList<NameValuePair> queryParams = getQueryParameterMap(surl);

			// Pairs are written in the order getQueryParameterMap sorted them, each name already
			// lowercased.
			using (ItemEnumerator<NameValuePair> iter = queryParams.c())
			{
				while (iter.MoveNext())
				{
					NameValuePair mapEntry = iter.get_Current();
					canonicalization.mA('\n').
						mA(mapEntry.P).
						mA(':').
						mA(mapEntry.o);
				}
			}

            return canonicalization.ToString();
		}

        public static String CreateAuthorization(string sKey, string sAccount, string path, string method, string contentLength, string contentType, HeaderMap extraHeaders)
		{
            string authStr;
            try
            {
                // DigestComputer hashes the string to sign with the account key, and the encoded
                // hash becomes the signature in 'SharedKey account:signature'.
                string toSign = BuildStringToSign(sAccount, path, method, contentLength, contentType, extraHeaders);
                DigestComputer hash = new DigestComputer();
                hash.SetAlgorithmIndex(13);
                hash.SetFlag(false);
                hash.SetKey(StringUtil.BJ(sKey));
                hash.Update(StringUtil.Tr(toSign));
                hash.Finish();
                authStr = StringUtil.BN(hash.GetHash());
            }
            catch (Exception e)
            {
                throw new RSBException("", StringUtil.Td(e), e);
            }
            return "SharedKey " + sAccount + ":" + authStr;
		}

        /// <summary>
        /// Only text after the first '?' is parsed. Pairs are split on '&amp;', parts without '='
        /// are dropped, names are lowercased, and the list is sorted with QueryParamComparer, which
        /// compares names only. A URL without '?' yields an empty list.
        /// </summary>
        private static StringList<NameValuePair> getQueryParameterMap(String query) {
            StringList<NameValuePair> parameterMap = new StringList<NameValuePair>();
            int index;
            if (!StringUtil.IsNullOrEmpty(query))
            {
                index = query.IndexOf('?');
                if (index > -1)
                {
                    query = query.Substring(index + 1);

                    string[] requestParts = StringUtil.wF(query, true, '&');
                    for (var i = 0; i < requestParts.Length; ++i)
                    {
                        var requestPart = requestParts[i];
                        index = requestPart.IndexOf('=');
                        if (index > -1)
                        {
                            var requestPartValues = StringUtil.wF(requestPart, true, '=');
                            parameterMap.Add(new NameValuePair(
                                    StringUtil.xs(requestPartValues[0].ToLower()),
                                    StringUtil.xs(requestPartValues[1])));
                        }
                    }
                }
                StringUtil.JM<NameValuePair>(parameterMap, new QueryParamComparer());
            }
            return parameterMap;
        }

		private static void addCanonicalizedElement(PathBuilder canonicalizedString, String element)
		{
			canonicalizedString.mA(element).mA('\n');
		}

		private static void addCanonicalizedElement(PathBuilder canonicalizedString, string name, string value)
		{
			canonicalizedString.mA(name).mA(':').mA(value).mA('\n');
		}

        /// <summary>
        /// Removes only one trailing slash or backslash; e.g. 'a/b/' becomes 'a/b' and 'a//'
        /// becomes 'a/'.
        /// </summary>
        public static string TrimTrailingSlash(String path)
        {
            string retVal;
            if (path.EndsWith("/") || path.EndsWith("\\"))
                retVal = path.Substring(0, path.Length - 1);
            else
                retVal = path;

            return retVal;
        }

        #region Public methods
        public static string BuildPath(string basePath, string relPath, bool prependSlash)
		{
			String format = "{0}{1}{2}";
            // Joins the parts with '/' unless relPath is empty or already starts with '/', and
            // optionally prefixes '/' to basePath. For example, ('fs', 'dir/f', false) gives
            // 'fs/dir/f' and ('fs', '', false) gives 'fs', both before StringUtil.xM.
            string retVal = StringUtil.xM(StringUtil.Format(format, (prependSlash && !basePath.StartsWith("/") ? "/" : "") + basePath, (relPath.StartsWith("/") || relPath.Length == 0) ? "" : "/", relPath));

            return retVal;
        }

        public static string BuildBaseUrl(String scheme, String account, String sEndpoint)
		{
			String format = "http{0}://{1}.{2}/";
		    string retVal = StringUtil.Format(format, (scheme.StartsWith("abfss://") ? "s" : ""), account, GetEndpointSuffix(sEndpoint));
			return retVal;
		}

        private static string GetEndpointSuffix(String sEndpoint)
		{
			// 'USGOVT' in any letter case selects the US government cloud DFS suffix; anything
			// else selects the public one.
			return StringUtil.EqualsIgnoreCase(sEndpoint, "USGOVT") ? "dfs.core.usgovcloudapi.net" : "dfs.core.windows.net";
		}

        #endregion

        // Comparer for HeaderNames
        sealed class QueryParamComparer : System.Collections.Generic.IComparer<NameValuePair> {

            public int Compare(NameValuePair x, NameValuePair y)
            {
                return StringUtil.Jl(x.P, y.P);
            }
        }

    }
} 
