/*
 * Turns a configured data-source location into concrete file URIs and table URIs, and prepares an
 * RSBItem's attributes for the storage layer. ConfigureConnectionKind copies connection properties
 * onto the item, applies settings for the detected storage type, and then calls BuildUriAttribute,
 * which probes dotless segments through ResolveFiles. ResolveFilesWithOptions first tries
 * ResolveFileList, which expands local wildcard paths through the recursive CollectFiles. When
 * that returns null it lists the location through an IFileStore and narrows the result with
 * FilterFiles. ValidateUris rewrites the item's uri attribute with every resolved entry, and
 * ResolveTableUri maps a table name back to one table's "other:uri". The RSBItem attributes (URI,
 * IncludeFiles, StorageBaseURL and others) are the state these methods share.
 */
using System;
using System.IO;
using EvdeFen.Sql;

namespace SharePointConnector
{
    /// <summary>
    /// Only static methods and no fields, so anything carried between calls lives on the RSBItem,
    /// the RSBContext or the connection that the caller passes in.
    /// </summary>
    internal class PathResolver
    {
        /// <summary>
        /// Returns null for an empty Location, and also for a remote scheme when isForSingleFile is
        /// false; ResolveFilesWithOptions treats that null as the cue to list through storage.
        /// Local wildcard paths are split into a base path, a final search pattern and intermediate
        /// wildcard segments, which CollectFiles walks.
        /// </summary>
        public static string[] ResolveFileList(string Location, RSSBus.RSBItem rsbItem, bool isForSingleFile, char DELIMITER)
        {
            string[] files = null;

            // The null passes straight through ResolveFilesWithOptions, because its storage
            // fallback also requires a non-empty lookIn; ValidateUris then keeps such a part as
            // given.
            if (StringUtil.IsNullOrEmpty(Location))
                return null;

            // URLs come back as one entry before any IncludeFiles check, so even a single-file
            // request for an http or https URL never throws here.
            if (Location.StartsWith("http://") || Location.StartsWith("https://"))
                return new string[] { Location };

            // The whole IncludeFiles value is lowercased once here; an unset attribute becomes the
            // empty string, not null, before it is split on commas.
            string includeFilesString = StringUtil.IfEmpty(rsbItem.GetAttr("IncludeFiles"), "").ToLower();
            string[] includeFileExts = StringUtil.Split(includeFilesString, ",");

            char separatorChar = Location.IndexOf('/', 1) > 0 ? '/' : '\\';

            // With IncludeFiles "csv,txt", "C:\in\orders.csv" is returned as its only entry and
            // "C:\in\orders.json" throws. Only the ending is tested, so "C:\in\*.csv" also passes
            // and is returned without expansion.
            if (isForSingleFile) {
                bool b = false;
                foreach(string include in includeFileExts) {
                    if (Location.EndsWith("." + include.ToLower())) {
                        b = true;
                        break;
                    }
                }
                if (!b) {
                    throw new AzureConfigException("Only a single file may be specified at this time.");
                }
                files = new string[] { Location };
            } else {
                // Remote schemes, as judged by IsRemoteUri, skip this block and leave files null.
                if (!PathResolver.IsRemoteUri(Location)) {
                    // For local files, we need to handle multiple wildcards
                    if (Location.StartsWith("file://")) {
                        Location = StringUtil.e(Location);
                    }

                    // For C:\data\*.csv these come to 8 (first delimiter), 7 (last separator) and
                    // 9 (last dot); every test below compares these three positions.
                    int indexOfDelimiter = Location.IndexOf(DELIMITER);
                    int indexOfSeparator = Location.LastIndexOf(separatorChar);
                    int indexOfDot = Location.LastIndexOf('.');

                    // As written, hasExtension holds when the last dot lies before the last
                    // separator, or when there is no dot at all (-1). It is therefore false for
                    // C:\data\*.csv (9 < 7 fails) and true for a dotless folder such as
                    // C:\data\in.
                    bool hasExtension = (indexOfDot < indexOfSeparator);
                    // Needs a delimiter past index 0 that either lies in a directory segment
                    // before the last separator, as in C:\a\*\b\*.xml (5 < 8), or appears while
                    // hasExtension holds.
                    bool isSpecificFile = (indexOfDelimiter > 0) && (hasExtension || (indexOfDelimiter < indexOfSeparator));
                    // Needs the last delimiter to sit in the final segment while hasExtension is
                    // false. For C:\data\*.csv this holds because the last delimiter, at 8, is
                    // past the separator at 7.
                    bool isFolderSearch = (indexOfDelimiter > 0) && (!hasExtension && (Location.LastIndexOf(DELIMITER) > indexOfSeparator));

                    // Only a path whose final segment has a dot and that has no delimiter past
                    // index 0, such as C:\data\orders.csv, is returned as given. A dotless folder
                    // like C:\data\in has hasExtension true, so it falls to the listing branch.
                    if (!hasExtension && !isSpecificFile && !isFolderSearch) {
                        files = new string[] { Location };
                    } else {
                        String path = Location;
                        // The default "*" stays when the last dot comes before the last separator.
                        // For C:\data\*.csv the dot at 9 is past the separator at 7, so
                        // StringSlicer.P gets index 8; because isSpecificFile is false,
                        // StringSlicer.F then gets 0 and 7.
                        String searchPattern = "*";
                        if (!hasExtension && (indexOfDot > indexOfSeparator)) {
                            searchPattern = StringSlicer.P(Location, indexOfSeparator + 1); // C:\location\*.* so take *.*
                            if (!isSpecificFile) path = StringSlicer.F(path, 0, indexOfSeparator); // take out the *.* from the string, its part of the search pattern now
                        }

                        // With an empty list, CollectFiles skips the directory recursion and
                        // matches directly inside path.
                        string[] list = new string[0];

                        // For C:\a\*\b\*.xml, path goes through StringSlicer.F at the first
                        // delimiter, index 5, and then at the last separator before it, index 4.
                        // The span from index 5 to separator 8 is handed to StringUtil.wF, and its
                        // result becomes the recursion list.
                        if (isSpecificFile) { // This is a file path with directories in between path and filter i.e. c:\location1\location2\*.xml
                            path = StringSlicer.F(path, 0, indexOfDelimiter);
                            int lastIdx = path.LastIndexOf(separatorChar);
                            path = StringSlicer.F(path, 0, lastIdx);


                            // When the final pattern is exactly the delimiter, the span handed to
                            // wF runs from lastIdx + 1 with no end bound, instead of stopping at
                            // the last separator.
                            if (!searchPattern.Equals(DELIMITER + "")) { // if the search pattern at the end was not a wildcard
                                list = StringUtil.wF(StringSlicer.F(Location, lastIdx + 1, indexOfSeparator), true, separatorChar);
                            } else {
                                list = StringUtil.wF(StringSlicer.P(Location, lastIdx + 1), true, separatorChar);
                            }
                        } else if (!hasExtension && (searchPattern.IndexOf(DELIMITER) >= 0)) {
                            path = StringUtil.Yo(Location);
                        }

                        StringList<string> toReturn = new StringList<string>();

                        // CollectFiles fills toReturn in place across every recursion level, so
                        // matches from all wildcard directories end up in this one list.
                        CollectFiles(path, searchPattern, includeFileExts, list, 0, DELIMITER, toReturn);


                        files = toReturn.a(typeof(string));
                    }
                }
            }

            return files;
        }

        /// <summary>
        /// Picks the URI of one table for tableName. An exact match on extension and location wins
        /// first, then a match on base folder and name, then a suffix match on the path when
        /// subdirectories are included. If none of these match, the result is the candidate built
        /// from baseLocation, or null.
        /// </summary>
        public static String ResolveTableUri(RSSBus.RSBContext Context, RSSBus.RSBItem rsbItem, string Location, string tableName)
        {
            string uriForTable = null;
            // The context must hold a ConnectionInfo under "connection"; the cast throws if
            // another type is stored there.
            ConnectionInfo mconn = (ConnectionInfo)Context.GetObject("connection");

            TableInfo[] allTables = null;
            try {
                // Any failure while listing tables is rethrown as AzureConfigException, so callers
                // see only one exception type from this step.
                allTables = mconn.GetTables(null, null, null);
            } catch (Exception ex) {
                throw new AzureConfigException(ex);
            }
            string baseLocation = rsbItem.GetAttr("URI");

            // The else branch, which returns the base URI unchanged, is taken only for the name
            // streamedtable (in any case) when TableCatalog.D("streamedtable") over the listed
            // tables is false.
            if (!StringUtil.EqualsIgnoreCase(tableName, "streamedtable") || new TableCatalog(allTables).D("streamedtable")) {
                bool isIncludeSub = mconn.xv("IncludeSubdirectories", false);
                bool isCloudLocation = PathResolver.IsRemoteUri(baseLocation);

                // IncludeFiles on the connection wins. Only when it is empty does the Location
                // argument serve as the comma-separated extension list.
                String includeFilesStr = StringUtil.IfEmpty(mconn.GetConnectionProperty("IncludeFiles"), Location);
                String[] include = includeFilesStr.Split(new char[] { ',' });


                // Both forms stay equal to tableName unless subdirectories are included. In that
                // case underscores become separators, so "sub_a.csv" becomes "sub/a.csv" and
                // "sub\a.csv", and each StringSlicer.F call is bounded at the last dot (index 5
                // here).
                String tableNameSlashes = tableName;
                String tableNameBackSlashes = tableName;
                if (isIncludeSub) {
                    tableNameSlashes = tableName.Replace("_", "/");
                    tableNameSlashes = StringSlicer.F(tableNameSlashes, 0, tableNameSlashes.Contains(".") ? tableNameSlashes.LastIndexOf(".") : tableNameSlashes.Length);

                    tableNameBackSlashes = tableName.Replace("_", "\\");
                    tableNameBackSlashes = StringSlicer.F(tableNameBackSlashes, 0, tableNameBackSlashes.Contains(".") ? tableNameBackSlashes.LastIndexOf(".") : tableNameBackSlashes.Length);
                }

                // Keys come from table locations relative to baseLocation, and values are the
                // lowercase extension that matched an include entry.
                HeaderMap tables = PathResolver.BuildTableExtensionMap(allTables, include, baseLocation);

                // Get the tableName and extension, if the extension is included in the table name
                // check that the extension is valid
                String tableNameLower = tableName.ToLower();
                // For "orders.CSV" the dot is at index 6. The name is bounded there, and the
                // extension is taken from index 7 and lowercased, so a mixed-case extension still
                // compares with the map's lowercase value.
                String extInTableName = null;
                if (tableNameLower.Contains(".")) {
                    int idxOfDot = tableNameLower.LastIndexOf(".");
                    tableNameLower = StringSlicer.F(tableNameLower, 0, idxOfDot);
                    extInTableName = StringSlicer.P(tableName, idxOfDot + 1).ToLower();
                }

                String[] optionalDotExts = null;
                String searchForDuplicateLocation = null;
                // A name absent from the map, or one whose explicit extension differs from the
                // map's value, leaves optionalDotExts null, so the exact-location pass below is
                // skipped.
                if (tables.ContainsKey(tableNameLower) && (extInTableName == null || (extInTableName != null && extInTableName.Equals(tables.w(tableNameLower))))) {
                    if (extInTableName != null) {
                        optionalDotExts = new String[] { extInTableName };
                    } else {
                        optionalDotExts = include;
                    }

                    if (!isCloudLocation) {
                        searchForDuplicateLocation = (StringUtil.e(baseLocation, tableNameLower.Replace("_", "\\"))).ToLower();
                        uriForTable = (StringUtil.e(baseLocation, tableNameLower)).ToLower();
                    } else {
                        searchForDuplicateLocation = (baseLocation + tableNameLower.Replace("_", "/")).ToLower();
                        uriForTable = (baseLocation + tableNameLower).ToLower();
                    }
                }
                // The scan stops at the first exact or base-folder match. The subdirectory suffix
                // checks below assign without stopping, so among those the last matching table
                // wins.
                foreach (TableInfo info in allTables) {
                    String ExtraInfo = info.GetExtraInfo("other:uri");
                    if (StringUtil.IsNullOrEmpty(ExtraInfo))
                        continue;

                    // If the include files was set to a certain file, iterate through the include files, and if the file matches, compare the URL with it
                    // and check if the extension was also there. If so, dont use the alias, use the actual file name
                    if (optionalDotExts != null) {
                        // Normalises the table's URI into the same shape as the two candidates. On
                        // an IOException, location stays the plain lowercased URI.
                        string location = ExtraInfo.ToLower();
                        try {
                            if (!isCloudLocation) {
                                // For local bases the server root is removed, underscores and
                                // forward slashes in the storageURL part become backslashes, and
                                // that part is joined with StringUtil.Yo's value. If Yo throws,
                                // "/" is used instead.
                                location = StripRoot(location);
                                String storageURL = StringUtil.g(location);
                                String path = "/";
                                try {
                                    path = StringUtil.Yo(location);
                                } catch (Exception) { }
                                storageURL = storageURL.Replace("_", "\\").Replace("/", "\\");
                                location = (StringUtil.e(path, storageURL)).ToLower();
                            } else {
                                location = location.Replace("_", "/");
                            }
                        } catch (IOException) { }

                        bool isExactLocation = false;
                        foreach (String ext in optionalDotExts) {
                            if (((uriForTable + "." + ext.ToLower()).Equals(location) || (searchForDuplicateLocation + "." + ext.ToLower()).Equals(location))) {
                                uriForTable = ExtraInfo;
                                isExactLocation = true;
                                break;
                            }
                        }

                        // An exact hit keeps the table's original-case URI and ends the whole
                        // scan, so the looser checks below never run for it.
                        if (isExactLocation) {
                            break;
                        }
                    }

                    try {
                        string decodedExtraInfo = StripRoot(ExtraInfo);
                        string storageURL = StringUtil.g(decodedExtraInfo);
                        String extraInfoBaseName = StringUtil.Yx(ExtraInfo);
                        // IsInBaseLocation is asked for an exact-file comparison when baseLocation
                        // itself ends with tableName, and for a parent-folder comparison
                        // otherwise. A cloud base without subdirectories accepts any location for
                        // a dotless table name.
                        bool isNameInTable = PathResolver.IsInBaseLocation(ExtraInfo, baseLocation, baseLocation.EndsWith(tableName)) || (isCloudLocation && !isIncludeSub && !tableName.Contains("."));
                        // matchesTableFormat is three StringSlicer.b tests of tableName. They are
                        // against storageURL, against the base name only when tableName has no
                        // dot, and against storageURL passed through StringUtil.wI. Both flags
                        // must hold to take this URI and stop.
                        bool matchesTableFormat = (StringSlicer.b(tableName, storageURL) || (!tableName.Contains(".") && StringSlicer.b(tableName, extraInfoBaseName)) || StringSlicer.b(tableName, StringUtil.wI(storageURL, ".", "")));
                        if (matchesTableFormat && isNameInTable) {
                            uriForTable = ExtraInfo;
                            break;
                        } else if (isIncludeSub && tableNameSlashes.Contains("/")) { // this means its cloud drive
                            String locationWithoutExt = StringSlicer.F(ExtraInfo, 0, ExtraInfo.Contains(".") ? ExtraInfo.LastIndexOf(".") : ExtraInfo.Length);
                            // locationWithoutExt is ExtraInfo bounded at its last dot. Its
                            // lowercase form must end with the slash form of the table name, for
                            // example ".../sub/a.csv" with the name "sub_a".
                            if (locationWithoutExt.ToLower().EndsWith(tableNameSlashes.ToLower())) {
                                uriForTable = ExtraInfo;
                            } else if (ExtraInfo.Replace(".", "").ToLower().EndsWith(tableNameSlashes.ToLower())) { // needed for Azure Blob because it has column1/column1.csv and column2/column1.csv
                                uriForTable = ExtraInfo;
                            }
                        }
                        // This is a separate if, not an else, so the backslash form is tested even
                        // after the slash form matched or the base-folder test failed.
                        if (isIncludeSub && tableNameBackSlashes.Contains("\\")) { // this means its local file/sharepoint
                            String locationWithoutExt = StringSlicer.F(ExtraInfo, 0, ExtraInfo.Contains(".") ? ExtraInfo.LastIndexOf(".") : ExtraInfo.Length);
                            if (locationWithoutExt.ToLower().EndsWith(tableNameBackSlashes.ToLower())) {
                                uriForTable = ExtraInfo;
                            } else if (ExtraInfo.Replace(".", "").ToLower().EndsWith(tableNameBackSlashes.ToLower())) {
                                uriForTable = ExtraInfo;
                            }
                        }
                    } catch (IOException) { }
                }
            } else {
                // For streamedtable with no such catalogue entry, the connection's base URI is the
                // answer.
                uriForTable = baseLocation;
            }
            // Without a match this is the lowercased candidate built earlier, or null when the
            // table name was not found in the extension map.
            return uriForTable;
        }

        /// <summary>
        /// Walks one wildcard directory segment per recursion level, then matches files at the leaf
        /// and adds them to toReturn. Any exception, including one raised deeper in the recursion,
        /// is rethrown as AzureConfigException.
        /// </summary>
        protected internal static void CollectFiles(string lookIn, string searchPattern, string[] includeFileExts, string[] listRecursive, int idx, char DELIMITER, StringList<string> toReturn)
        {
            try {
                // Each level consumes one element of listRecursive, and every value StringUtil.M
                // returns for it becomes the next lookIn. Recursion depth therefore equals
                // listRecursive.Length.
                if (idx < listRecursive.Length) {
                    String[] list = StringUtil.M(lookIn, listRecursive[idx]);
                    foreach (String dir in list) {
                        CollectFiles(dir, searchPattern, includeFileExts, listRecursive, idx + 1, DELIMITER, toReturn);
                    }
                } else {
                    // Only lowercase the include Ext if this is the last call because we only know now, if we have extensions to include or not.
                    if (searchPattern.Equals(DELIMITER + "") || (searchPattern.IndexOf(DELIMITER) < 0)) {
                        searchPattern = "*";
                        for (int i = 0; i < includeFileExts.Length; i++) {
                            includeFileExts[i] = includeFileExts[i].Trim().ToLower();
                        }
                    }

                    // When the pattern keeps a wildcard, such as "*.csv", it is passed as is, and
                    // the extensions keep the lowercasing from ResolveFileList without trimming.
                    String[] subf = StringUtil.I(lookIn, searchPattern);
                    foreach (String s in subf) {
                        // With no include extensions every match is kept. Otherwise a file is
                        // added once for each extension it ends with. Backslashes become '/', so
                        // results share the separator style used for remote URIs.
                        if (includeFileExts == null || includeFileExts.Length == 0) {
                            toReturn.Add(s.Replace(@"\", @"/"));
                        } else {
                            foreach (string extension in includeFileExts) {
                                if (s.ToLower().EndsWith(extension)) {
                                    toReturn.Add(s.Replace(@"\", @"/"));
                                }
                            }
                        }
                    }
                }
            } catch (Exception e) {
                throw new AzureConfigException(e);
            }
        }

        /// <summary>
        /// Only the length of GetServerRoot's lowercase result is used as the offset to
        /// StringSlicer.P, so the remainder keeps the case of path. When no root is recognised the
        /// offset is 0.
        /// </summary>
        public static String StripRoot(string path)
        {
            String schema = PathResolver.GetServerRoot(path);
            String base64Token = StringSlicer.P(path, schema.Length);
            return base64Token;
        }

        public static String GetServerRoot(string path)
        {
            String schema = null;

            path = path.ToLower();

            if (path.StartsWith("sp://https://") || path.StartsWith("sp://http://")) {
                RegexMatcher r = new RegexMatcher("([a-zA-Z]+:\\/\\/[a-zA-Z]+:\\/\\/(?:[^\\/])+)(\\/.*){0,1}");
                if (r.q(path)) {
                    if (r.a(path).s(1) != null)
                        schema = r.a(path).s(1) + "/";
                }
            } else if (path.StartsWith("ftp://") || (path.StartsWith("ftps://") || path.StartsWith("sftp://"))) {
                // for these endpoints, check for a port number
                // The URI for FTP/FTPS/SFTP should be either 
                // ftp://192.168.101.122:8080/path    or
                // ftp://192.168.101.122/path
                RegexMatcher r = new RegexMatcher("([a-z]+:\\/\\/(?:[^\\/])+:[0-9]+)(\\/.*){0,1}");
                if (r.q(path) && (r.a(path).s(1) != null)) {
                    schema = r.a(path).s(1) + "/";
                } else {
                    r = new RegexMatcher("([a-z]+:\\/\\/(?:[^\\/])+)(\\/.*){0,1}");
                    if (r.q(path) && (r.a(path).s(1) != null)) {
                        schema = r.a(path).s(1) + "/";
                    }
                }
            } else if (path.StartsWith("adl://")) {
                RegexMatcher r = new RegexMatcher("adl:\\/\\/[a-zA-Z0-9]+\\.azuredatalakestore.net@");
                schema = r.a(path).q() ? r.a(path).s(0) : "adl://"; // The URI for ADLS can vary, the regex is checking for adl:// and then the site account name before the .azure...
                                                                    // The API can handle both a path with the site account name and without, both forms are valid
            } else if (path.StartsWith("abfs")) {
                RegexMatcher r = new RegexMatcher("(abfs[s]{0,1}:\\/\\/[a-z0-9-]+@[a-z0-9]+\\.dfs\\.core\\.windows\\.net)(\\/.*){0,1}");
                RegexMatcher noFileSystemR = new RegexMatcher("(abfs[s]{0,1}:\\/\\/[a-z0-9-]+)(\\/.*){0,1}");

                if (r.q(path)) {
                    schema = r.a(path).s(1) + "/";
                } else if (noFileSystemR.q(path)) {
                    schema = noFileSystemR.a(path).s(1) + "/";
                }
            } else {
                RegexMatcher r = new RegexMatcher("(^[a-z0-9]+:\\/\\/).*");
                if (r.q(path)) {
                    schema = r.a(path).s(1);
                }
            }

            return StringUtil.IfEmpty(schema, "");
        }

        /// <summary>
        /// Both paths are compared with backslashes and a trailing backslash, ignoring case. For
        /// "C:/data/a.csv" against "C:\data", the parent "C:\data\" equals "C:\data\" and the
        /// result is true. With isExactFile the file path itself is compared instead of its folder.
        /// </summary>
        private static bool IsInBaseLocation(string cfpath, string rbaseLocation, bool isExactFile)
        {
            String baseLocation = rbaseLocation.Replace("/", "\\");
            if (!baseLocation.EndsWith("\\")) {
                baseLocation = baseLocation + "\\";
            }
            String currentFileLocation = cfpath.Replace("/", "\\");
            currentFileLocation = isExactFile ? currentFileLocation : StringSlicer.F(currentFileLocation, 0, currentFileLocation.LastIndexOf("\\"));
            if (!currentFileLocation.EndsWith("\\")) {
                currentFileLocation = currentFileLocation + "\\";
            }
            return StringUtil.EqualsIgnoreCase(currentFileLocation, baseLocation);
        }

        /// <summary>
        /// Builds the table-name-to-extension map that ResolveTableUri uses to recognise a table
        /// name and its extension. Only tables whose "other:uri" ends with one of the filters get
        /// an entry.
        /// </summary>
        private static HeaderMap BuildTableExtensionMap(TableInfo[] allTables, string[] filters, string baseLocation)
        {
            HeaderMap toReturn = new HeaderMap();
            string backslash_baseLoc = StringUtil.wI(baseLocation, "/", "\\").ToLower();
            foreach (TableInfo info in allTables) {
                String ExtraInfo = info.GetExtraInfo("other:uri");
                if (StringUtil.IsNullOrEmpty(ExtraInfo))
                    continue;

                String location = StringUtil.wI(ExtraInfo, "/", "\\").ToLower();

                String matchingExt = null;
                // There is no break, so when several filters end the location, the last one in
                // filters order is kept.
                foreach (String ext in filters) {
                    if (location.EndsWith(ext.ToLower())) {
                        matchingExt = ext;
                    }
                }

                if (matchingExt != null) {
                    // A table whose location equals the base itself, as with a single-file base,
                    // adds no entry.
                    if (!location.Equals(backslash_baseLoc)) {
                        if (location.StartsWith(backslash_baseLoc)) {
                            location = StringSlicer.P(location, backslash_baseLoc.Length);
                        }
                        if (location.StartsWith(@"/") || location.StartsWith(@"\")) {
                            location = StringSlicer.P(location, 1);
                        }
                        // The extra 1 also drops the dot. For "a.csv" with the filter "csv", the
                        // end bound passed to StringSlicer.F is 5 - 4 = 1.
                        location = StringSlicer.F(location, 0, location.Length - (matchingExt.Length + 1));
                        // The stored value is the lowercased extension, which ResolveTableUri
                        // compares with an extension given in the table name.
                        toReturn.D(StringUtil.wI(location, "\\", "_"), matchingExt.ToLower());
                    }
                }
            }
            return toReturn;
        }

        public static bool IsRemoteUri(string path)
        {
            if (StringUtil.IsNullOrEmpty(path))
                return false;

            path = path.ToLower();

            return path.StartsWith("ftp://")
                || path.StartsWith("ftps://")
                || path.StartsWith("gdrive://")
                || path.StartsWith("box://")
                || path.StartsWith("sp://")
                || path.StartsWith("sprest://")
                || path.StartsWith("s3://")
                || path.StartsWith("dropbox://")
                || path.StartsWith("azureblob://")
                || path.StartsWith("azuredatalakestore://")
                || path.StartsWith("adl://")
                || path.StartsWith("abfs://") // Azure blob fs
                || path.StartsWith("abfss://")
                || path.StartsWith("wasabi://")
                || path.StartsWith("sftp://")
                || path.StartsWith("onedrive://")
                || path.StartsWith("gs://")
                || path.StartsWith("os://")
                || path.StartsWith("azurefile://");
        }

        /// <summary>
        /// Lets ApplyStorageTypeSettings detect the storage type from the URI, because undefined is
        /// passed as the kind.
        /// </summary>
        public static void ConfigureConnection(RSSBus.RSBContext Context, RSSBus.RSBItem rsbItem, IDataConnection Conn)
        {
            ConfigureConnectionKind(EntryKind.undefined, Context, rsbItem, Conn);
        }

        /// <summary>
        /// Fills the item from the connection, checks that a plain local URI points at something,
        /// and then applies storage-specific settings. The final URI is written back to the item.
        /// </summary>
        public static void ConfigureConnectionKind(EntryKind APIType, RSSBus.RSBContext Context, RSSBus.RSBItem rsbItem, IDataConnection Conn)
        {
            TableLookup.b(rsbItem, Conn);
            // Precedence is the item's URI, then the connection's URI, then DataSource, and
            // finally the empty string.
            string uri = StringUtil.IfEmpty(rsbItem.GetAttr("URI"), Conn.GetConnectionProperty("URI"));
            uri = StringUtil.IfEmpty(uri, Conn.GetConnectionProperty("DataSource"));
            uri = StringUtil.IfEmpty(uri, "");
            if (uri.StartsWith("file://")) {
                uri = uri.Replace("file://", "");
            }
            // The probe runs only when the storage factory does not support the URI and it has no
            // '*', passes neither StringUtil.Yw nor StringUtil.z, and does not start with '{'. Any
            // exception from the probe becomes the "not valid" RSBException.
            if (!(StorageFactory.GetInstance().IsSupportedUrl(uri, Conn) || (uri.IndexOf('*') >= 0 || StringUtil.Yw(uri) || StringUtil.z(uri) || uri.StartsWith("{")))) {
                try {
                    StringUtil.I(uri, StringUtil.g(uri));
                } catch (Exception) {
                    throw new RSSBus.RSBException("Connection", "The specified data source is not valid, please make sure the file or folder exists.");
                }
            }
            // The URI is written before storage handling because ApplyStorageTypeSettings and
            // BuildUriAttribute read it from the item, not from this local variable.
            rsbItem.SetAttr("URI", uri);

            // CopyConnectionProperty never overwrites a value already on the item, so existing
            // attributes take precedence over connection properties.
            PathResolver.CopyConnectionProperty(Conn, rsbItem, "user");
            PathResolver.CopyConnectionProperty(Conn, rsbItem, "password");
            PathResolver.CopyConnectionProperty(Conn, rsbItem, "StorageBaseURL");
            // The connection's url serves as StorageBaseURL only when neither the item nor the
            // connection's StorageBaseURL supplied one.
            if (StringUtil.IsNullOrEmpty(rsbItem.GetAttr("StorageBaseURL")) && !StringUtil.IsNullOrEmpty(Conn.GetConnectionProperty("url"))) {
                rsbItem.SetAttr("StorageBaseURL", Conn.GetConnectionProperty("url"));
            }
            PathResolver.CopyConnectionProperty(Conn, rsbItem, "IncludeFiles");
            PathResolver.CopyConnectionProperty(Conn, rsbItem, "ExcludeFiles");
            PathResolver.CopyConnectionProperty(Conn, rsbItem, "IncludeSubdirectories");
            PathResolver.CopyConnectionProperty(Conn, rsbItem, "DirectoryRetrievalDepth");
            PathResolver.CopyConnectionProperty(Conn, rsbItem, "OverrideCharset");
            PathResolver.CopyConnectionProperty(Conn, rsbItem, "kerberostoken");
            if (StringUtil.IsNullOrEmpty(rsbItem.GetAttr("authscheme"))) {
                string val = Conn.GetConnectionProperty("authscheme");
                if (!StringUtil.IsNullOrEmpty(val)) {
                    // KERBEROSDELEGATION, in any case, is stored as PROPRIETARY; an authscheme
                    // already on the item is left untouched.
                    if (val.Equals("KERBEROSDELEGATION", StringComparison.OrdinalIgnoreCase))
                        val = "PROPRIETARY";
                    rsbItem.SetAttr("authscheme", val);
                }
            }

            ProviderSettings.CopyOAuthSettings(rsbItem, Conn);

            uri = ApplyStorageTypeSettings(uri, APIType, rsbItem, Conn, Context);
            rsbItem.SetAttr("URI", uri);
        }

        /// <summary>
        /// Applies the per-type settings, then lets BuildUriAttribute normalise the URI for most
        /// types. It returns the item's URI attribute after all of these changes.
        /// </summary>
        private static string ApplyStorageTypeSettings(string uri, EntryKind APIType, RSSBus.RSBItem rsbItem, IDataConnection Conn, RSSBus.RSBContext Context)
        {
            if (APIType == EntryKind.undefined) {
                // Detection runs only when the caller did not name a type.
                APIType = ConnectionStringParser.DetectStorageType(uri, Conn);
            }

            switch (APIType) {
                case EntryKind.ftp:
                    ProviderSettings.ApplyConnectionDefaults(rsbItem, Conn);
                    break;
                case EntryKind.gdrive:
                    ProviderSettings.ApplyDropboxTeamSettings(rsbItem, Conn);
                    break;
                case EntryKind.box:
                    ProviderSettings.ApplyGdriveSettings(rsbItem, Conn);
                    break;
                case EntryKind.nativesp:
                    // nativesp only fills StorageBaseURL from SharepointUrl, and only when the
                    // item has none.
                    if (StringUtil.IsNullOrEmpty(rsbItem.GetAttr("StorageBaseURL")) && !StringUtil.IsNullOrEmpty(Conn.GetConnectionProperty("SharepointUrl")))
                        rsbItem.SetAttr("StorageBaseURL", Conn.GetConnectionProperty("SharepointUrl"));
                    break;
                case EntryKind.sprest:
                    if (StringUtil.IsNullOrEmpty(rsbItem.GetAttr("StorageBaseURL")) && !StringUtil.IsNullOrEmpty(Conn.GetConnectionProperty("SharepointUrl")))
                        rsbItem.SetAttr("StorageBaseURL", Conn.GetConnectionProperty("SharepointUrl"));
                    if (StringUtil.IsNullOrEmpty(rsbItem.GetAttr("sharepointedition")) && !StringUtil.IsNullOrEmpty(Conn.GetConnectionProperty("sharepointedition")))
                        rsbItem.SetAttr("sharepointedition", Conn.GetConnectionProperty("sharepointedition"));

                    // sprest fails with an RSBException coded "500" unless StorageBaseURL, user
                    // and password are all present after the copies above.
                    if (StringUtil.IsNullOrEmpty(rsbItem.GetAttr("StorageBaseURL")) || StringUtil.IsNullOrEmpty(rsbItem.GetAttr("user")) || StringUtil.IsNullOrEmpty(rsbItem.GetAttr("password")))
                        throw new RSSBus.RSBException("500", "StorageBaseURL, User and Password are required to connect to Sharepoint SOAP service.");

                    if (uri.EndsWith("://")) {
                        uri = "sp://Documents/";
                    }
                    rsbItem.SetAttr("URI", uri);
                    // Only these four authschemes, compared ignoring case, turn on the SSO
                    // attributes. For any other scheme only the checks above apply.
                    bool isSSO = StringUtil.EqualsIgnoreCase(rsbItem.GetAttr("authscheme"), "OKTA") ||
                                  StringUtil.EqualsIgnoreCase(rsbItem.GetAttr("authscheme"), "ADFS") ||
                                  StringUtil.EqualsIgnoreCase(rsbItem.GetAttr("authscheme"), "OneLogin") ||
                                  StringUtil.EqualsIgnoreCase(rsbItem.GetAttr("authscheme"), "PingFederate");
                    if (isSSO) {
                        if (!StringUtil.IsNullOrEmpty(Conn.GetConnectionProperty("SSOProperties")))
                            SsoConfiguration.ApplySsoProperties(Conn, rsbItem);

                        rsbItem.SetAttr("SiteURL", rsbItem.GetAttr("StorageBaseURL"));
                        rsbItem.SetAttr("UseSSO", "true");
                        rsbItem.SetAttr("Edition", "SharepointOnline");

                        // An explicit SSODomain wins; otherwise Domain is used.
                        rsbItem.SetAttr("SSODomain", StringUtil.IfEmpty(rsbItem.GetAttr("SSODomain"), rsbItem.GetAttr("Domain")));

                        SharePointSettingsMapper.ApplyPersistedCookies(Context, rsbItem, (ConnectionInfo)Conn);
                    }
                    break;
                case EntryKind.s3:
                    ProviderSettings.CopyS3Settings(rsbItem, Conn);
                    break;
                case EntryKind.spssl:
                case EntryKind.spsslonline:
                case EntryKind.cmisserver:
                    ProviderSettings.ApplyOracleRegion(Context, rsbItem, Conn, APIType);
                    break;
                case EntryKind.dropbox:
                    ProviderSettings.ApplyAdlSettings(rsbItem, Conn);
                    break;
                case EntryKind.azureblob:
                case EntryKind.azuredatalakestore:
                    ProviderSettings.ApplyDataLakeSettings(rsbItem, Conn);
                    break;
                case EntryKind.wasabi:
                    ProviderSettings.ApplyStorageSource(Context, rsbItem);
                    break;
                case EntryKind.sftp:
                    ProviderSettings.ApplyOneDriveSettings(Context, rsbItem);
                    break;
                case EntryKind.onedrive:
                    ProviderSettings.ApplyGoogleSettings(Context, rsbItem);
                    break;
                case EntryKind.googleCloudStorage:
                case EntryKind.openstack:
                    // The AWS-prefixed connection properties win over the plain AccessKey and
                    // SecretKey properties.
                    rsbItem.SetAttr("AccessKey", StringUtil.IfEmpty(Conn.GetConnectionProperty("AWSAccessKey"), Conn.GetConnectionProperty("AccessKey")));
                    rsbItem.SetAttr("SecretKey", StringUtil.IfEmpty(Conn.GetConnectionProperty("AWSSecretKey"), Conn.GetConnectionProperty("SecretKey")));
                    break;

            }

            // BuildUriAttribute is skipped when detection still gives undefined, and for http,
            // googleCloudStorage and openstack, so their URI stays as set above.
            if (!(APIType == EntryKind.undefined || APIType == EntryKind.http || APIType == EntryKind.googleCloudStorage || APIType == EntryKind.openstack)) {
                PathResolver.BuildUriAttribute(Context, rsbItem, APIType);
            }

            return rsbItem.GetAttr("URI");
        }

        private static void CopyConnectionProperty(IDataConnection Conn, RSSBus.RSBItem rsbItem, string Keyword)
        {
            string same = Conn.GetConnectionProperty(Keyword);
            // Empty values count as unset on both sides, so an empty connection value never clears
            // an item attribute.
            if (StringUtil.IsNullOrEmpty(rsbItem.GetAttr(Keyword)) && !StringUtil.IsNullOrEmpty(same)) {
                rsbItem.SetAttr(Keyword, same);
            }
        }

        /// <summary>
        /// Replaces the item's uri attribute with every resolved file, keeping unresolved parts as
        /// given. It returns true when more than one file may result. When StringUtil.Split gives
        /// null, nothing changes and false is returned.
        /// </summary>
        public static bool ValidateUris(RSSBus.RSBContext rsbContext, RSSBus.RSBItem rsbItem, string delim, char DELIMITER)
        {
            bool hasMultipleWildCards = false;
            // Backslashes are turned into '/' before splitting, so the later folder test on '/'
            // also works for Windows paths.
            string[] split = StringUtil.Split(StringUtil.wI(rsbItem.GetAttr("uri"), "\\", "/"), delim);
            if (split != null) {
                // Two or more locations always count as multiple, whatever each one resolves to.
                if (split.Length > 1) hasMultipleWildCards = true;
                // Old values are cleared so that only resolved or kept-as-given entries remain.
                rsbItem.ClearAttrs("uri");

                foreach (String uri in split) {
                    String[] resolvedURI = PathResolver.ResolveFilesWithOptions(uri, rsbContext, rsbItem, false, DELIMITER);
                    // A location that resolves to nothing is kept as given, appended after
                    // the results already gathered for earlier locations.
                    if (resolvedURI == null || resolvedURI.Length == 0)
                        rsbItem.AppendAttr("uri", uri);
                    else {
                        foreach (String resolved in resolvedURI) {
                            rsbItem.AppendAttr("uri", resolved);
                        }

                        // With a single location, the flag depends on how many files it resolved
                        // to or on the shape of its path.
                        if (!hasMultipleWildCards) {
                            if (resolvedURI.Length > 1) {
                                hasMultipleWildCards = true;
                            } else if (PathResolver.IsRemoteUri(uri)) {
                                int idxOfSlash = uri.LastIndexOf("/");
                                int idxOfDot = uri.LastIndexOf(".");
                                if (idxOfSlash == -1) { // path is only folder and/or file name and schema
                                    if (idxOfDot == -1 || uri.IndexOf(DELIMITER) > 0) {
                                        hasMultipleWildCards = true;
                                    }
                                } else {
                                    if (idxOfDot < idxOfSlash || StringSlicer.P(uri, idxOfSlash).IndexOf(DELIMITER) > 0) {
                                        hasMultipleWildCards = true;
                                    }
                                }
                            } else if (uri.StartsWith("http://") || uri.StartsWith("https://")) {
                                // skip, these types cant use the * and as such, cant use multiple files
                            } else {
                                if (uri.IndexOf('*') > 0) { // Wildcard will not start a file path
                                    hasMultipleWildCards = true;
                                } else {
                                    // "C:/data/a.csv" (dot 9 > slash 7) stays false, while
                                    // "C:/data" (dot -1 < slash 2) is treated as a folder and sets
                                    // the flag.
                                    if (uri.LastIndexOf('.') < uri.LastIndexOf('/')) { // must be a folder, and not have any files at its level
                                        hasMultipleWildCards = true;
                                    }
                                }
                            }
                        }
                    }
                }

                if (rsbItem.GetAttrCount("uri") == 0) {
                    throw new RSSBus.RSBException("Connection", "The specified data source is not valid, please make sure the file or folder exists.");
                }
            }

            return hasMultipleWildCards;
        }

        public static string GetInputOrTableUri(RSSBus.RSBContext rsbContext, string tableName)
        {
            // A URI input, as in a single-file transaction, wins over the table's stored
            // "other:uri"; the table is still looked up either way.
            string input = rsbContext.GetInput("URI");
            TableInfo info = TableLookup.F(rsbContext, tableName, true);
            // If single file tx, there is a URI input.
            string baseLocation = input != null ? input : info.GetExtraInfo("other:uri");
            return baseLocation;
        }

        /// <summary>
        /// Uses '*' as the wildcard character.
        /// </summary>
        public static string[] ResolveFiles(string lookIn, RSSBus.RSBContext rsbContext, RSSBus.RSBItem rsbItem, bool findFirstMatch)
        {
            return ResolveFilesWithOptions(lookIn, rsbContext, rsbItem, findFirstMatch, '*');
        }

        /// <summary>
        /// Tries local expansion first. A null result for a non-empty lookIn falls back to listing
        /// through an IFileStore for the location. The listed files are then filtered by
        /// IncludeFiles and prefixed with the server root of lookIn.
        /// </summary>
        public static string[] ResolveFilesWithOptions(string lookIn, RSSBus.RSBContext rsbContext, RSSBus.RSBItem rsbItem, bool findFirstMatch, char DELIMITER)
        {
            string[] files = ResolveFileList(lookIn, rsbItem, findFirstMatch, DELIMITER);

            // files is null because of no singlefile exists, so find from directory search
            if (files == null && !StringUtil.IsNullOrEmpty(lookIn)) {
                // IncludeFiles is lowercased here for FilterFiles' EndsWith checks. The entries
                // appended below are not lowercased.
                String optionalExt = StringUtil.IfEmpty(rsbItem.GetAttr("IncludeFiles"), "").ToLower();
                StringList<String> allFiles = new StringList<String>();
                ConnectionSettings ctx = new ConnectionSettings(rsbContext, rsbItem, lookIn);
                // The reader is closed in the finally block, even when resolving the remote path
                // or listing fails.
                IFileStore reader = StorageFactory.GetInstance().Create(ctx);
                try {
                    String location = ctx.GetRemotePath();
                    bool isFolderPath = location.EndsWith("/");
                    // path is only 'folder'
                    // path include wildcard as the 'file' C:/location/*
                    // path has one wildcard by itself C:/location/fi*

                    int idxOfSlash = location.LastIndexOf("/");
                    if (idxOfSlash != -1 && (idxOfSlash + 1) < location.Length && location[idxOfSlash + 1] == DELIMITER) {
                        if (StringSlicer.P(location, idxOfSlash + 1).EndsWith(DELIMITER + "")) {
                            optionalExt = optionalExt + "," + DELIMITER;
                        }

                        isFolderPath = true;
                        location = StringSlicer.F(location, 0, idxOfSlash + 1);
                    }

                    // Folders are listed with IncludeFiles set on the settings. A non-folder
                    // location is kept as its only candidate.
                    if (isFolderPath) {
                        ctx.SetAttribute("IncludeFiles", optionalExt);
                        PathResolver.ListDirectory(reader, location, allFiles);
                    } else {
                        allFiles.Add(lookIn);
                        // NOEXT lets that single candidate pass FilterFiles even if it has no dot.
                        optionalExt += ",NOEXT";
                    }
                } finally {
                    reader.Close();
                }

                // The server root comes from the original lookIn, so listed entries that lack it
                // get the same scheme and host.
                files = PathResolver.FilterFiles(StringUtil.Split(optionalExt, ","), allFiles, PathResolver.GetServerRoot(lookIn));
            }

            return files;
        }

        /// <summary>
        /// Keeps files that end with one of the entries, or all files when an entry is exactly "*",
        /// or dotless files when an entry is NOEXT in any case. Each kept file is prefixed with
        /// pathschema unless it already starts with it.
        /// </summary>
        private static string[] FilterFiles(string[] extsOrFileNames, StringList<String> allFilesRecursive, string pathschema)
        {
            bool wildcardInOneOfExts = false; // wildcard used in the extension
            bool noFileExtDefined = false; // Could be a special case of HTTP where a path uses no file ext
            foreach (String s in extsOrFileNames) {
                if (s.Equals(@"*")) {    // if the include filter is just a wildcard, then all extensions can be returned.
                    wildcardInOneOfExts = true;
                } else {
                    if (s.ToUpper().Equals("NOEXT")) {
                        noFileExtDefined = true;
                    }
                }
            }

            StringList<String> allFilesWithSchema = new StringList<String>();

            using (ItemEnumerator<String> enumerator = allFilesRecursive.c()) {
                while (enumerator.MoveNext()) {
                    String lookIn = enumerator.Current;
                    if (wildcardInOneOfExts || (noFileExtDefined && lookIn.IndexOf('.') < 0)) {
                        if (lookIn.StartsWith(pathschema))
                            allFilesWithSchema.Add(lookIn);
                        else
                            allFilesWithSchema.Add(pathschema + lookIn);
                        continue;
                    }

                    // EndsWith is case-sensitive on ext, and lookIn is lowercased. The break keeps
                    // each file at most once even when several entries match.
                    foreach (String ext in extsOrFileNames) {
                        if (lookIn.ToLower().EndsWith(ext)) {
                            if (lookIn.StartsWith(pathschema))
                                allFilesWithSchema.Add(lookIn);
                            else
                                allFilesWithSchema.Add(pathschema + lookIn);
                            break;
                        }
                    }
                }
            }

            String[] list = allFilesWithSchema.a(typeof(string));

            return list;
        }

        /// <summary>
        /// Adds the listed entries under lookFor to allFilesRecursive. An RSBException from the
        /// listing is swallowed, so callers get no files rather than an error; ValidateUris then
        /// keeps that location as given.
        /// </summary>
        private static void ListDirectory(IFileStore reader, string lookFor, StringList<String> allFilesRecursive)
        {
            StringMap<string, string> toQuery = new StringMap<string, string>();
            try {
                StringList<RemoteFileInfo> listDirectory = reader.ListItems(new RemoteFileInfo(EntryKind.undefined, lookFor));
                using (ItemEnumerator<RemoteFileInfo> enumerator = listDirectory.c()) {
                    while (enumerator.MoveNext()) {
                        RemoteFileInfo f = enumerator.Current;
                        // Only entries for which f.X() is true are kept. toQuery serves as a
                        // seen-set keyed on f.I(), so an entry listed twice adds f.g() once.
                        if (f.X() && !toQuery.ContainsKey(f.I())) {
                            toQuery.Wu(f.I(), "");
                            allFilesRecursive.Add(f.g());
                        }
                    }
                }
            } catch (RSSBus.RSBException) {
            }
        }

        public static void BuildUriAttribute(RSSBus.RSBContext rsbContext, RSSBus.RSBItem rsbItem, EntryKind APIType)
        {
            // THIS ONLY WORKS FOR ADDITIONAL FILE/FOLDER TB. SINGLE FILE TB DOESNT NEED RESOLVING BECAUSE THERE IS ONLY ONE SOURCE FILE
            string delimiter = rsbItem.GetAttr("uriseparator");
            string toLook = StringUtil.wI(rsbItem.GetAttr("uri"), PathSeparators.J(), "/");
            // Without a uriseparator the whole URI is treated as one segment.
            string[] listValues = StringUtil.IsNullOrEmpty(delimiter) ? new String[] { toLook } : StringUtil.Split(toLook, delimiter);
            if (listValues != null) {
                PathBuilder sb = new PathBuilder();
                for (int i = 0; i < listValues.Length; i++) {
                    String toSearch = listValues[i];

                    // The separator is added before every segment except the first, as long as the
                    // builder is non-empty.
                    if (sb.b() > 0) {
                        sb.mA(delimiter);
                    }

                    // Google Drive table segments are converted with ToNativePath and skip the
                    // folder probe below. They may gain PathSeparators.J() depending on
                    // StringUtil.Yw.
                    if (APIType == EntryKind.googledrivetable) {
                        String retResult = ConnectionStringParser.ToNativePath(toSearch);
                        sb.mA(retResult);
                        if (!(StringUtil.IsNullOrEmpty(retResult) || retResult.IndexOf('.') >= 0 || retResult.EndsWith(PathSeparators.J()) || retResult.EndsWith(PathSeparators.J() + "*"))) {
                            sb.mA(StringUtil.Yw(retResult) ? PathSeparators.J() : "");
                        }
                        continue;
                    }

                    bool hasExtension = toSearch.Contains(".");
                    if (APIType == EntryKind.dropboxtable || APIType == EntryKind.blobtable || APIType == EntryKind.boxtable) {
                        if (StringUtil.EqualsIgnoreCase(toSearch + "/", GetServerRoot(toSearch))) {
                            toSearch += "/";
                        }

                        try {
                            // hasExtension is recomputed from a FileReader over the segment. If
                            // that throws, the earlier test for a dot anywhere in the segment
                            // stands.
                            hasExtension = new FileReader(toSearch).k().Contains(".");
                        } catch (Exception) {
                        }
                    }
                    sb.mA(toSearch);
                    if (!(StringUtil.IsNullOrEmpty(toSearch) || hasExtension || toSearch.EndsWith("/") || toSearch.EndsWith("/*"))) {
                        String[] resolvedURI = PathResolver.ResolveFiles(toSearch + "/", rsbContext, rsbItem, false);

                        if (resolvedURI.Length > 0) { // has matches
                            sb.mA("/");
                        }
                    }
                }
                // The rebuilt value replaces the URI attribute, which ApplyStorageTypeSettings
                // then returns.
                rsbItem.SetAttr("URI", sb.ToString());
            }
        }
    }
}
