/*
 * Turns a storage URI plus connection settings into a ready file store. ConnectionSettings reads
 * the item, detects the storage kind from the URI scheme through ConnectionStringParser, and
 * splits the URI into a property map and a remote path. StorageFactory then uses that kind to pick
 * a provider and wrap it in decorators. ConnectionStringParser also holds shared static helpers:
 * URI parsing, error mapping, status checks, and the IncludeFiles/ExcludeFiles filter parsing. A
 * ConnectionSettings must be fully built before it is passed to StorageFactory.Create, because the
 * factory only reads its detected storage type.
 */
using System;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using RSSBus;
using EvdeFen.Sql;
using System.Collections.Concurrent;
using System.Security;

#pragma warning disable 1591

namespace SharePointConnector
{
    /// <summary>
    /// Process-wide factory, reached only through GetInstance, that maps a detected EntryKind to a
    /// wrapped IFileStore.
    /// </summary>
    internal class StorageFactory
    {
        /// <summary>
        /// Gatekeeper list: a kind missing from it is rejected before any provider's own list is
        /// checked. EntryKind.None is not in it, so an unrecognised URI is never supported.
        /// </summary>
        private static EntryKind[] supportedTypes = new EntryKind[] { EntryKind.AzureBlob, EntryKind.S3, EntryKind.SharePoint, EntryKind.SharePointRest, EntryKind.GoogleDrive, EntryKind.Box, EntryKind.Wasabi, EntryKind.Dropbox, EntryKind.Ftps, EntryKind.Ftp, EntryKind.Sftp, EntryKind.Https, EntryKind.Http, EntryKind.Local, EntryKind.Abfs, EntryKind.Abfss, EntryKind.AzureDataLake, EntryKind.Stream, EntryKind.OneDrive, EntryKind.GoogleCloudStorage, EntryKind.OracleStorage, EntryKind.S3Compatible, EntryKind.AzureFile, EntryKind.IbmObjectStorage };
        private StorageFactory() {
        }

        /// <summary>
        /// Volatile so that a thread skipping the lock in GetInstance sees a fully constructed
        /// instance, not a half-published reference.
        /// </summary>
        private static volatile StorageFactory instance;

        private static object syncRoot = new Object();
        /// <summary>
        /// Double-checked locking: the outer null test avoids taking the lock once the instance
        /// exists. The inner test stops two threads that both passed the outer test from each
        /// creating an instance.
        /// </summary>
        public static StorageFactory GetInstance()
        {
            if (instance == null)
            {
                lock (syncRoot)
                {
                    if (instance == null)
                        instance = new StorageFactory();
                }
            }

            return instance;
        }

        /// <summary>
        /// Builds fresh StorageArgs from the same settings, so each call gets its own args object.
        /// </summary>
        public IFileStore Create(ConnectionSettings settings)
        {
            return CreateProvider(settings, new StorageArgs(settings));
        }

        /// <summary>
        /// The provider lists are tested in the fixed order below and the first list containing the
        /// type wins, so moving a branch changes the result if two lists share a kind. Each branch
        /// stacks wrappers around the raw provider; for example, Blob gets a listing provider, then
        /// a listing decorator, then an adapter.
        /// </summary>
        public IFileStore CreateProvider(ConnectionSettings settings, StorageArgs args)
        {
            EntryKind type = settings.GetStorageType();
            IFileStore store = null;
            // A kind outside supportedTypes skips every branch, leaves store null, and reaches the
            // exception below.
            if (this.Contains(supportedTypes, type))
            {
                if (this.Contains(BoxFileProvider.GetSupportedOperations(), type))
                {
                    store = new RecursiveListingProvider(new StorageWrapper(new BoxFileProvider(settings, args), settings), settings);
                }
                else if (this.Contains(BlobStorageProvider.GetFeatures(), type))
                {
                    store = new StorageAdapter(new RecursiveListingDecorator(new RecursiveListingProvider(new StorageWrapper(new BlobStorageProvider(settings, args), settings), settings), settings));
                }
                else if (this.Contains(DropboxStorage.GetFeatures(), type))
                {
                    store = new DropboxStorage(settings, args);
                }
                else if (this.Contains(FtpStorage.GetFeatures(), type))
                {
                    store = new StorageWrapper(new FtpStorage(settings, args), settings);
                }
                else if (this.Contains(AzureBlobStorage.D(), type))
                {
                    store = new StorageAdapter(new CopyEmulatingProvider(new StorageWrapper(new AzureBlobStorage(settings, args), settings), args, settings));
                }
                else if (this.Contains(S3Storage.s(), type))
                {
                    store = new S3Storage(settings, args);
                }
                else if (this.Contains(AzureFileStorage.I(), type))
                {
                    store = new StorageAdapter(new StorageWrapper(new AzureFileStorage(settings, args), settings));
                }
                else if (this.Contains(AdlGen1StorageProvider.GetFeatures(), type))
                {
                    store = new StorageWrapper(new AdlGen1StorageProvider(settings, args), settings);
                }
                else if (this.Contains(AdlGen2StorageProvider.GetFeatures(), type))
                {
                    store = new StorageWrapper(new AdlGen2StorageProvider(settings, args), settings);
                }
                else if (this.Contains(SharePointStorage.q(), type))
                {
                    store = new StorageWrapper(new SharePointStorage(settings, args), settings);
                }
                else if (this.Contains(AzureDataLakeStorage.X(), type))
                {
                    store = new StorageWrapper(new AzureDataLakeStorage(settings, args), settings);
                }
                else if (this.Contains(LocalStorage.e(), type))
                {
                    store = new LocalStorage(settings, args);
                }
                else if (this.Contains(WasabiStorage.M(), type))
                {
                    store = new StorageWrapper(new WasabiStorage(settings, args), settings);
                }
                else if (this.Contains(GcsStorage.w(), type))
                {
                    // The third argument false is passed only in this branch; every other
                    // RecursiveListingProvider here uses the two-argument form.
                    store = new StorageAdapter(new RecursiveListingProvider(new GcsStorage(settings, args), settings, false));
                }
                else if (this.Contains(OsStorage.X(), type))
                {
                    store = new RecursiveListingProvider(new OsStorage(settings, args), settings);
                }
                else if (this.Contains(AzureFileProvider.GetSupportedOperations(), type))
                {
                    store = new StorageWrapper(new AzureFileProvider(settings, args), settings);
                }
                else if (this.Contains(SharePointRestStorage.X(), type))
                {
                    store = new SharePointRestStorage(settings, args);
                }
            }

            // Also reached when the kind is in supportedTypes but no provider list below claims
            // it.
            if (store == null)
                throw new RSBException("500", "The selected storage source is not supported!");

            // Local and Stream stores get only the error-checking layer. Every other store is
            // first wrapped in StorageDecorator, so the outermost object is always
            // ErrorCheckingStorage.
            if (type == EntryKind.Local || type == EntryKind.Stream)
                store = new ErrorCheckingStorage(store, args);
            else
                store = new ErrorCheckingStorage(new StorageDecorator(store), args);


            // The args receive the final, fully wrapped store, not the raw provider.
            args.n(store);

            return store;
        }

        /// <summary>
        /// Runs the same scheme detection as ConnectionSettings, so an empty URL or an unknown
        /// scheme containing "://" yields None and returns false.
        /// </summary>
        public bool IsSupportedUrl(String url, EvdeFen.Sql.IDataConnection connection)
        {
            return this.Contains(supportedTypes, ConnectionStringParser.DetectStorageType(url, connection));
        }

        /// <summary>
        /// Linear scan with ==; an empty array returns false.
        /// </summary>
        private bool Contains(EntryKind[] kinds, EntryKind kind)
        {
            foreach (EntryKind candidate in kinds)
            {
                if (kind == candidate)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Parsed view of one storage request. It holds the item attributes, the connection, and the
    /// pieces split out of the URI (storage kind, remote path, property map, optional input
    /// stream). Handler and buffer start unset and are only filled through their setters.
    /// </summary>
    internal class ConnectionSettings
    {
        private IRowWriter handler;

        /// <summary>
        /// Reads the URI from the caller's item before ItemFactory.V is applied in the main
        /// constructor.
        /// </summary>
        public ConnectionSettings(RSBContext context, RSBItem item) : this(context, item, item.GetAttr("URI"))
        {
        }

        /// <summary>
        /// Starts as "" because ParseUri appends remotepath and remotefile onto it with +=.
        /// </summary>
        private string uri, remotePath = "";

        private EntryKind storageType;

        private string charset;

        private bool overrideCharset;

        private int maxThreads;

        private RSBCancellation cancellation;

        private RSBContext context;

        private RSBItem item;

        private ILogger logger;

        private ConnectionInfo connection;

        /// <summary>
        /// Only the Stream branch of ParseUri assigns this; for every other kind it stays null.
        /// </summary>
        private ITransformInput stream = null;

        private ITransformInput buffer;

        /// <summary>
        /// Starts empty, so kinds whose branch never replaces it (Local, Stream) still give safe
        /// ContainsKey and lookup calls.
        /// </summary>
        private StringMap<string, string> properties = new StringMap<string, string>();

        /// <summary>
        /// The context must hold a "connection" object: if it is absent, the GetLogger call below
        /// dereferences null and throws NullReferenceException.
        /// </summary>
        public ConnectionSettings(RSBContext context, RSBItem item, string uri)
        {
            this.uri = uri;
            this.context = context;
            cancellation = (RSBCancellation) context.GetObject("cancellation");
            connection = (ConnectionInfo) this.context.GetObject("connection");
            logger = connection.GetLogger();
            // 5 is the fallback passed to ParseInt when MaxThreads is empty or not a number.
            maxThreads = StringUtil.ParseInt(connection.GetConnectionProperty("MaxThreads"), 5);
            // uri, context and connection must be set first, because Initialize and ParseUri read
            // them.
            Initialize(ItemFactory.V(item));
        }

        /// <summary>
        /// Stores the item before anything reads it, then defaults charset to "utf-8" and
        /// OverrideCharset to false when the attributes are missing.
        /// </summary>
        private void Initialize(RSBItem source)
        {
            item = source;
            charset = StringUtil.IfEmpty(item.GetAttr("charset"), "utf-8");
            overrideCharset = StringUtil.ToBool(item.GetAttr("OverrideCharset"), false);
            // Every parse failure leaves through ToStorageException. An RSBException is passed on
            // as is, and other errors become an RSBException or a RetryRule.
            try {
                ParseUri(uri);
            }
            catch (Exception ex) {
                throw ConnectionStringParser.ToStorageException(ex);
            }
        }
        /// <summary>
        /// Sets storageType and then fills properties and remotePath according to it. Http(s) and
        /// Local return early, so they skip the remotepath/remotefile merge and the
        /// leading-separator trim at the end.
        /// </summary>
        private void ParseUri(string url)
        {
            // Reads the same "connection" object the constructor stored, fetched again from the
            // context.
            var conn = (ConnectionInfo) this.context.GetObject("connection");

            storageType = ConnectionStringParser.DetectStorageType(url, conn);

            if (storageType == EntryKind.Ftps || storageType == EntryKind.Ftp)
            {
                properties = ConnectionStringParser.ParseFtpConnection(url);
            }
            else if (storageType == EntryKind.Sftp)
            {
                properties = ConnectionStringParser.ParseSftpConnection(url);
            }
            else if (storageType == EntryKind.Https || storageType == EntryKind.Http)
            {
                // For HTTP the whole URI is the remote path and the property map is reset to
                // empty. The item's connectionpoolkey attribute is set from StringUtil.U().
                StringUtil.Yr(uri);

                properties = new StringMap<string, string>();

                item.SetAttr("connectionpoolkey", StringUtil.U());

                remotePath = uri;
                return;
            }
            else if (storageType == EntryKind.Local)
            {
                // Converted to the platform separator before being copied into remotePath, and
                // returned before the trim, so a leading separator is kept.
                uri = ConnectionStringParser.ToNativePath(uri);
                remotePath = uri;
                return;
            }
            else if (storageType == EntryKind.Stream)
            {
                // The input is cached in the session under "STREAM", so later settings on the same
                // session reuse it instead of scanning again.
                SessionStore session = conn.sC();

                ITransformInput input = (ITransformInput) session.jp("STREAM");

                if (input == null)
                {
                    // RowScanDepth defaults to 1000, and the size passed on is depth times 2048;
                    // the default gives 1000 * 2048 = 2048000.
                    int rowScanDepth = StringUtil.ParseInt(GetAttribute("RowScanDepth"), 1000);

                    StringList<string> names = conn.ListConnectionPropertyNames();
                    // Tries each connection property in turn through StreamBuffer.U and stops at
                    // the first non-null input. If none yields one, the stream stays null and
                    // nothing is cached.
                    using (ItemEnumerator<string> enumerator = names.c()) {
                        while (enumerator.MoveNext()) {
                            string name = enumerator.Current;
                            input = StreamBuffer.U(conn.O(name), false, rowScanDepth * 2048);

                            if (input != null)
                            {
                                session.Af("STREAM", input);
                                break;
                            }
                        }
                    }
                }

                this.stream = input;
            }
            else if (storageType == EntryKind.AzureDataLake)
            {
                RegexMatcher regex = new RegexMatcher("adl:\\/\\/([a-zA-Z0-9]+)\\.azuredatalakestore.net@");

                var account = regex.a(url).q() ? regex.a(url).s(1) : item.GetAttr("account");

                if (!StringUtil.IsNullOrEmpty(account))
                {
                    // The account that was found is written back to the item so providers read it
                    // from there.
                    item.SetAttr("account", account);
                }
                else
                {
                    throw new RSBException("", "You must specify an account by specifying it in the AzureAccount connection property or in the URI like (adl://Account.azuredatalakestore.net/PathToDirectoryOrFile;)");
                }

                remotePath = PathResolver.StripRoot(url);
            }
            else if (storageType == EntryKind.Abfs || storageType == EntryKind.Abfss)
            {
                string filesystem = "";
                var account = item.GetAttr("account");
                var azureEnvironment = item.GetAttr("AzureEnvironment");

                RegexMatcher regex1 = new RegexMatcher("abfs[s]{0,1}:\\/\\/([a-z0-9-]+)@([a-z0-9]+)\\.dfs\\.core\\.windows\\.net(\\/.*){0,1}");
                RegexMatcher regex2 = new RegexMatcher("abfs[s]{0,1}:\\/\\/([a-z0-9-]+)(\\/.*){0,1}");

                if (regex1.q(url))
                {
                    var matches = regex1.a(url);
                    filesystem = matches.s(1);
                    account = matches.s(2);
                    remotePath = matches.s(3);
                }
                else if (regex2.q(url))
                {
                    var matches = regex2.a(url);
                    filesystem = matches.s(1);
                    remotePath = matches.s(2);
                }

                // Checked after both patterns, so a URI that matches neither fails here.
                if (StringUtil.IsNullOrEmpty(filesystem))
                {
                    throw new AzureConfigException("Please specify the filesystem for the URI (e.g. abfss://myfilesystem/myuri)");
                }

                if (StringUtil.IsNullOrEmpty(account))
                {
                    throw new AzureConfigException("The AzureAccount connection property is required for connecting to Azure Data Lake Gen2 storage.");
                }

                // Added to the existing, still empty map rather than replacing it, under the names
                // the Gen2 provider reads.
                this.properties.Wu("ADLGen2FileSystem", filesystem);
                this.properties.Wu("ADLGen2Account", account);
                this.properties.Wu("ADLGen2Domain", AdlGen2RequestUtil.BuildBaseUrl(url, account, azureEnvironment));
            }
            else
            {
                // Every other scheme (S3, Box, Drive, SharePoint and the rest) goes through the
                // generic cloud parser, which supplies remotepath and remotefile when present.
                properties = ConnectionStringParser.ParseCloudConnection(storageType, url);
            }

            if (this.properties.ContainsKey("remotepath"))
            {
                remotePath += properties.X("remotepath");
            }

            if (this.properties.ContainsKey("remotefile"))
            {
                remotePath += properties.X("remotefile");
            }

            // Removes one leading '/' or platform separator for remote kinds only; for example,
            // Abfs "/dir/f.csv" becomes "dir/f.csv".
            var startsWithSeparator = remotePath.StartsWith("/") || remotePath.StartsWith(PathSeparators.J());

            if (!(storageType == EntryKind.Local) && startsWithSeparator)
                remotePath = remotePath.Substring(1);
        }

        public void SetAttribute(string name, string value)
        {
            item.SetAttr(name, value);
        }

        public string GetAttribute(string name)
        {
            return item.GetAttr(name);
        }

        /// <summary>
        /// Passes the int to item.GetAttr as its second argument; no default value is applied here.
        /// </summary>
        public string GetAttributeWithDefault(string name, int index)
        {
            return item.GetAttr(name, index);
        }

        /// <summary>
        /// An empty or missing attribute yields defaultValue.
        /// </summary>
        public string GetStringAttribute(string name, string defaultValue)
        {
            return StringUtil.IfEmpty(GetAttribute(name), defaultValue);
        }

        public int GetAttributeCount(string name)
        {
            return item.GetAttrCount(name);
        }

        public int GetIntAttribute(string name, int defaultValue)
        {
            return StringUtil.ParseInt(item.GetAttr(name), defaultValue);
        }

        /// <summary>
        /// Reads the map built by ParseUri; for Http it is always empty.
        /// </summary>
        public string GetProperty(string name)
        {
            return properties.X(name);
        }

        public string GetPropertyOrDefault(string name, string defaultValue)
        {
            return StringUtil.IfEmpty(properties.X(name), defaultValue);
        }

        public string GetConnectionProperty(string name)
        {
            return connection.GetConnectionProperty(name);
        }

        public ConnectionInfo GetConnection()
        {
            return connection;
        }

        /// <summary>
        /// Copies what properties.M() yields, cast to string, into a new list, so changing the
        /// result does not touch the map.
        /// </summary>
        public StringList<string> ListProperties()
        {
            var keys = properties.M();
            StringList<string> names = new StringList<string>();

            while (keys.mi())
            {
                names.Add((string) keys.mB());
            }

            return names;
        }

        public string GetCharset()
        {
            return charset;
        }

        public bool GetOverrideCharset()
        {
            return overrideCharset;
        }

        public EntryKind GetStorageType()
        {
            return storageType;
        }

        public string GetRemotePath()
        {
            return remotePath;
        }

        public ITransformInput GetStream()
        {
            return stream;
        }

        public IRowWriter GetHandler()
        {
            return handler;
        }

        public void SetHandler(IRowWriter value)
        {
            handler = value;
        }

        public ITransformInput GetBuffer()
        {
            return buffer;
        }

        public void SetBuffer(ITransformInput value)
        {
            buffer = value;
        }

        public RSBContext GetContext()
        {
            return context;
        }

        public RSBCancellation GetCancellation()
        {
            return this.cancellation;
        }

        public RSBItem GetItem()
        {
            return item;
        }

        public ILogger GetLogger()
        {
            return this.logger;
        }

        public int GetMaxThreads()
        {
            return maxThreads;
        }

    }

    /// <summary>
    /// Static-only helper set; the private constructor blocks instances.
    /// </summary>
    internal class ConnectionStringParser
    {

        private ConnectionStringParser()
        {
        }

        /// <summary>
        /// Any failure while reading the URL, including a bad port or host, is rethrown as one
        /// RSBException that quotes the URL and the expected sftp format.
        /// </summary>
        public static StringMap<string, string> ParseSftpConnection(string url)
        {
            //sftp://server:port/remotePath
            var map = new StringMap<string, string>();
            try
            {
                var reader = new FileReader(url);
                map.Wu("host", reader.X());
                // A port entry is added only when reader.O() is not -1; otherwise the map has no
                // "port" key.
                if (reader.O() != -1)
                {
                    map.Wu("port", "" + reader.O());
                }
                ConnectionStringParser.ParseRemotePath(StringUtil.xs(reader.k()), map);
            }
            catch (Exception)
            {
                throw new RSBException("", "The '" + url + "' connection string is invalid. The only supported format is: sftp://server:port/remotePath");
            }
            return map;
        }

        /// <summary>
        /// Same shape as the SFTP parser, plus a "secure" entry that is "true" only when
        /// reader.g(), lowercased, starts with "ftps".
        /// </summary>
        public static StringMap<string, string> ParseFtpConnection(string url)
        {
            //ftp://server:port/path or ftps://server:port/path
            var map = new StringMap<string, string>();
            try
            {
                var reader = new FileReader(url);
                map.Wu("secure", reader.g().ToLower().StartsWith("ftps") ? "true" : "false");
                map.Wu("host", reader.X());
                if (reader.O() != -1)
                {
                    map.Wu("port", "" + reader.O());
                }
                ConnectionStringParser.ParseRemotePath(StringUtil.xs(reader.k()), map);
            }
            catch (Exception)
            {
                throw new RSBException("", "The '" + url + "' connection string is invalid. Possible formats are: ftp://server:port/path or ftps://server:port/path");
            }
            return map;
        }

        /// <summary>
        /// Splits a path into a folder, which always ends in '/', and a file name, which is the
        /// text after the last '/' when a '.' follows that '/'. For example, "dir/sub/f.csv" gives
        /// folder "dir/sub/" and file "f.csv". "dir/v1.2" has its dot after the slash, so it
        /// becomes folder "dir/" and file "v1.2". "data" becomes folder "data/", and "f.csv"
        /// becomes a file only.
        /// </summary>
        public static void ParseRemotePath(string path, StringMap<string, string> map)
        {
            string baseUrl = null;
            if (path.ToLower().StartsWith("http://") || path.ToLower().StartsWith("https://"))
            {
                RegexMatcher regex2 = new RegexMatcher(@"(.+:\/\/(?:\w+\.)+\w+)\/.*");
                baseUrl = regex2.a(path).s(1);
            }
            if (baseUrl != null)
            {
                map.Wu("url", baseUrl);
                // The + 1 also drops the '/' that follows the host.
                path = path.Substring(baseUrl.Length + 1);
            }
            string folder = null;
            string file = null;
            int slashIndex = path.LastIndexOf("/");
            int dotIndex = path.LastIndexOf(".");
            if (slashIndex == -1)
            {
                if (dotIndex == -1)
                {
                    folder = path + "/";
                }
                else
                {
                    file = path;
                }
            }
            else if (dotIndex < slashIndex)
            {
                folder = (path.EndsWith("/") ? path : (path + "/"));
            }
            else
            {
                folder = path.Substring(0, slashIndex + 1);
                file = path.Substring(slashIndex + 1);
            }
            if (folder != null)
            {
                map.Wu("remotepath", StringUtil.wI(folder, "\\", "/"));
            }
            if (file != null)
            {
                map.Wu("remotefile", file);
            }
        }

        public static StringMap<string, string> ParseCloudConnection(EntryKind kind, string url)
        {
            StringMap<string, string> map = new StringMap<string, string>();
            try
            {
                string path = (url.Contains("://")) ? url.Substring(url.IndexOf("://") + 3) : url;
                string[] parts = StringUtil.wU(path, true, "?");
                if (parts.Length > 0)
                {
                    ConnectionStringParser.ParseRemotePath(parts[0], map);
                }
                else if (kind == EntryKind.SharePoint)
                {
                    map.Wu("remotepath", "Documents");
                }
                if (parts.Length > 1)
                {
                    string[] pairs = StringUtil.wU(parts[1], true, "&");
                    for (int i = 0; i < pairs.Length; i++)
                    {
                        string pair = pairs[i];
                        string[] keyValue = StringUtil.Split(pair, "=");
                        // A later pair with the same lowercased key is passed to the map after an
                        // earlier one.
                        map.Wu(keyValue[0].ToLower(), keyValue[1]);
                    }
                }
            }
            catch (Exception)
            {
                throw new RSBException("", "Invalid connection string. Possible formats are: gdrive://path or box://path or s3://path or sp://path");
            }
            return map;
        }

        public static EntryKind DetectStorageType(string url, EvdeFen.Sql.IDataConnection connection)
        {
            var provider = EntryKind.None;
            if (!StringUtil.IsNullOrEmpty(url))
            {
                if (url.ToLower().StartsWith("https://"))
                    provider = EntryKind.Https;
                else if (url.ToLower().StartsWith("http://"))
                    provider = EntryKind.Http;
                else if (url.ToLower().StartsWith("ftps://"))
                    provider = EntryKind.Ftp;
                else if (url.ToLower().StartsWith("ftp://"))
                    provider = EntryKind.Ftp;
                else if (url.ToLower().StartsWith("gdrive://"))
                    provider = EntryKind.GoogleDrive;
                else if (url.ToLower().StartsWith("box://"))
                    provider = EntryKind.Box;
                else if (url.ToLower().StartsWith("sp://"))
                    provider = EntryKind.SharePoint;
                else if (url.ToLower().StartsWith("sprest://"))
                    provider = EntryKind.SharePointRest;
                else if (url.ToLower().StartsWith("s3://"))
                {
                    provider = EntryKind.S3;
                    if (connection != null)
                    {
                        String address = StringUtil.IfEmpty(connection.GetConnectionProperty("StorageBaseURL"), connection.GetConnectionProperty("CustomURL"));
                        if (!StringUtil.IsNullOrEmpty(address) && !new RegexMatcher("(s3-|s3\\.)?(.*)\\.amazonaws\\.com").q(address))
                        {
                            provider = EntryKind.S3Compatible;
                        }
                    }
                }
                else if (url.ToLower().StartsWith("dropbox://"))
                    provider = EntryKind.Dropbox;
                else if (url.ToLower().StartsWith("azureblob://"))
                    provider = EntryKind.AzureBlob;
                else if (url.ToLower().StartsWith("sftp://"))
                    provider = EntryKind.Sftp;
                else if (url.ToLower().StartsWith("abfss://"))
                    provider = EntryKind.Abfss;
                else if (url.ToLower().StartsWith("abfs://"))
                    provider = EntryKind.Abfs;
                else if (url.ToLower().StartsWith("adl://"))
                    provider = EntryKind.AzureDataLake;
                else if (url.ToLower().StartsWith("wasabi://"))
                    provider = EntryKind.Wasabi;
                else if (url.ToLower().StartsWith("onedrive://"))
                    provider = EntryKind.OneDrive;
                else if (url.ToLower().StartsWith("gs://"))
                    provider = EntryKind.GoogleCloudStorage;
                else if (url.ToLower().StartsWith("os://"))
                    provider = EntryKind.OracleStorage;
                else if (url.ToLower().StartsWith("ibmobjectstorage://"))
                    provider = EntryKind.IbmObjectStorage;
                else if (url.ToLower().StartsWith("azurefile://"))
                    provider = EntryKind.AzureFile;
                else if (url.ToLower().StartsWith("{") && url.ToLower().EndsWith("}"))
                    provider = EntryKind.Stream;
                else if (!url.ToLower().Contains("://") || url.ToLower().StartsWith("file://"))
                    provider = EntryKind.Local;
            }

            return provider;
        }

        /// <summary>
        /// Rewrites '/' to '\' only when PathSeparators.J() is a backslash; otherwise the path is
        /// returned unchanged.
        /// </summary>
        public static string ToNativePath(string path)
        {
            if ("\\".Equals(PathSeparators.J()))
            {
                return path.Replace("/", "\\");
            }
            return path;
        }

        /// <summary>
        /// A path that ends in '/' or the platform separator names a folder, so it is rejected with
        /// code "500".
        /// </summary>
        public static void ValidateFilePath(string path)
        {
            if (path.EndsWith("/") || path.EndsWith(PathSeparators.J()))
            {
                throw new RSBException("500", "Invalid file path.");
            }
        }

        /// <summary>
        /// An RSBException is returned as the same object. Otherwise the error text is tested
        /// against HTTP codes 429, 502, 503, 504 and 524 in that order; the first hit becomes a
        /// RetryRule carrying that code, and anything else becomes an RSBException with "500".
        /// </summary>
        public static RSBException ToStorageException(Exception error)
        {
            if (error is RSBException)
            {
                return (RSBException)error;
            }
            var message = StringUtil.Td(error);
            if (StringUtil.ww(message, "HTTP protocol error. 429", true))
            {
                return new RetryRule("429", message);
            }
            if (StringUtil.ww(message, "HTTP protocol error. 502", true))
            {
                return new RetryRule("502", message);
            }
            if (StringUtil.ww(message, "HTTP protocol error. 503", true))
            {
                return new RetryRule("503", message);
            }
            if (StringUtil.ww(message, "HTTP protocol error. 504", true))
            {
                return new RetryRule("504", message);
            }
            if (StringUtil.ww(message, "HTTP protocol error. 524", true))
            {
                return new RetryRule("524", message);
            }
            return new RSBException("500", message);
        }

        /// <summary>
        /// Http and Https count as remote here; only Local, None and Stream do not.
        /// </summary>
        public static bool IsRemoteStorage(EntryKind kind)
        {
            return (kind != EntryKind.Local && kind != EntryKind.None && kind != EntryKind.Stream);
        }

        /// <summary>
        /// Only 200, 202 and 204 count as success; for example, 201 or 206 returns false.
        /// </summary>
        public static bool IsSuccessStatus(int status)
        {
            if (status != 200 && status != 202 && status != 204)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null logger is silently skipped. Otherwise the error text is logged at level 3 with
        /// the "[Storage]" tag.
        /// </summary>
        public static void LogError(ILogger logger, Exception error)
        {
            if (logger != null)
            {
                logger.Log(3, "[Storage]", StringUtil.Td(error));
            }
        }

        /// <summary>
        /// Reads the IncludeFiles and ExcludeFiles attributes, which may hold name patterns and
        /// date conditions. Empty attributes give empty criterion lists, not null.
        /// </summary>
        public static FilteredItemList<RemoteFileInfo> BuildFileFilter(ConnectionSettings settings)
        {
            StringList<FilterCriterion> includes = ParseFilterCriteria(settings.GetAttribute("IncludeFiles"), settings);
            StringList<FilterCriterion> excludes = ParseFilterCriteria(settings.GetAttribute("ExcludeFiles"), settings);
            FilteredItemList<RemoteFileInfo> filter = new FilteredItemList<RemoteFileInfo>(includes, excludes, true);
            return filter;
        }

        /// <summary>
        /// Passes null lists and false, unlike BuildFileFilter, which always passes lists and true.
        /// </summary>
        public static FilteredItemList<RemoteFileInfo> EmptyFileFilter()
        {
            return new FilteredItemList<RemoteFileInfo>(null, null, false);
        }

        /// <summary>
        /// Each comma-separated part becomes one criterion. Parts starting with "CreatedDate" or
        /// "ModifiedDate" (case-sensitive) are parsed as SQL conditions, and all other parts, such
        /// as "*.csv", are stored as plain text with IsPattern false.
        /// </summary>
        private static StringList<FilterCriterion> ParseFilterCriteria(string filter, ConnectionSettings settings)
        {
            StringList<FilterCriterion> criteria = new StringList<FilterCriterion>();
            if (!StringUtil.IsNullOrEmpty(filter))
            {
                var parts = SplitCriteria(filter);
                using (ItemEnumerator<string> enumerator = parts.c())
                {
                    while (enumerator.MoveNext())
                    {
                        string part = enumerator.Current;
                        FilterCriterion criterion = new FilterCriterion();
                        if (part.StartsWith("CreatedDate") || part.StartsWith("ModifiedDate"))
                        {
                            criterion.IsPattern = true;
                            if (part.StartsWith("CreatedDate"))
                            {
                                criterion.FieldName = "CreatedDate";
                            }
                            else
                            {
                                criterion.FieldName = "ModifiedDate";
                            }
                            try
                            {
                                // The condition is placed in a dummy SELECT so the SQL parser can
                                // split it into operator and right-hand side, for example
                                // "ModifiedDate >= <value>".
                                SqlParser sqlParser = EvdeFen.Sql.SqlParser.Parse("SELECT * FROM [Table] WHERE " + part);
                                SqlCriteria condition = (SqlCriteria)sqlParser.GetSelect().GetCriteria();
                                ComparisonType @operator = condition.GetOperator();
                                // Only >, >=, < and <= are accepted; = or <> throws.
                                if (@operator != ComparisonType.BIGGER_EQUAL && @operator != ComparisonType.BIGGER && @operator != ComparisonType.SMALLER && @operator != ComparisonType.SMALLER_EQUAL)
                                {
                                    throw new RSBException("", "The operator '" + TableLookup.Ug(@operator) + "' for the '" + part + "' date time filter is not supported.");
                                }
                                criterion.Comparison = @operator;
                                SqlExpression right = condition.GetRight();
                                // A function on the right is run once here, with its arguments
                                // evaluated up front and a null row, so the stored value is fixed
                                // when the filter is built. Only return data types 5 and 6 are
                                // allowed.
                                if (right is SqlFormulaColumn)
                                {
                                    IFunction functionResolver = settings.GetConnection().GetFunctionResolver(sqlParser.GetStatement()).ResolveFunction((SqlFormulaColumn)right);
                                    if (functionResolver.GetReturnDataType() == 6 || functionResolver.GetReturnDataType() == 5)
                                    {
                                        SqlCollection<SqlExpression> parameters = ((SqlFormulaColumn)right).GetParameters();
                                        object[] arguments = new object[parameters.Size()];

                                        for (int i = 0; i < parameters.Size(); i++) {
                                            arguments[i] = SqlUtilities.GetObjectFromSqlValue(parameters.Get(i).Evaluate());
                                        }

                                        criterion.Value = functionResolver.Evaluate(null, arguments);
                                        criteria.Add(criterion);
                                    }
                                    else
                                    {
                                        throw new RSBException("", "The function '" + functionResolver.GetName() + "' is not supported for filtering files.");
                                    }
                                }
                                else if (right is SqlValueExpression)
                                {
                                    // A literal on the right is read as a string and converted
                                    // through DateTimeValue.w.
                                    criterion.Value = DateTimeValue.w(right.Evaluate().GetValueAsString(null), false, true);
                                    criteria.Add(criterion);
                                }
                                else
                                {
                                    throw new RSBException("", "The datetime filter '" + part + "' is not supported.");
                                }
                            }
                            catch (Exception e)
                            {
                                throw new AzureConfigException(e);
                            }
                        }
                        else
                        {
                            criterion.IsPattern = false;
                            criterion.Value = part;
                            criteria.Add(criterion);
                        }
                    }
                }
            }
            return criteria;
        }

        /// <summary>
        /// Splits on commas outside parentheses, so a function call such as F(1,2) stays inside one
        /// part. The input is given a trailing comma first so the last part is flushed by the loop.
        /// </summary>
        private static StringList<string> SplitCriteria(string filter)
        {
            StringList<string> parts = new StringList<string>();
            if (filter != null)
            {
                var separator = ',';
                filter = filter + "" + separator;
                filter = StringUtil.xz(filter);
                // A single flag rather than a depth count, so the first ')' re-enables splitting
                // even inside outer parentheses.
                bool inParentheses = false;
                var builder = new PathBuilder();
                for (int i = 0; i < filter.Length; i++)
                {
                    var current = filter[i];
                    if (current == separator && !inParentheses)
                    {
                        // The builder is flushed into parts only when builder.b() is positive;
                        // after that a new builder starts the next part.
                        if (builder.b() > 0)
                        {
                            parts.Add(builder.ToString());
                        }
                        builder = new PathBuilder();
                    }
                    else
                    {
                        builder.mA(current);
                        if (current == '(')
                        {
                            inParentheses = true;
                        }
                        else if (current == ')')
                        {
                            inParentheses = false;
                        }
                    }
                }
            }
            return parts;
        }

        /// <summary>
        /// Cuts at the first '/': for "a/b/c", true gives "a" and false gives "b/c". A path with no
        /// '/' returns null for both.
        /// </summary>
        public static string GetPathSegment(string path, bool first)
        {
            string result = null;
            var index = path.IndexOf("/");
            if (index != -1)
            {
                result = (first ? path.Substring(0, index) : path.Substring(index + 1));
            }
            return result;
        }

    }

}
