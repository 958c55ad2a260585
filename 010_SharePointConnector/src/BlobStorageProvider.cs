/*
 * Maps connector paths of the form 'container/blob/path' onto Azure Blob storage through one
 * shared AzureBlobClient, splitting each path at its first '/' with GetPathPart. Listing pages
 * through the client, turning blob entries into files and returned prefixes into folders, with
 * keys relative to the requested prefix. Uploads go either through a separate client or through
 * ChunkedUploader, depending on ChunkSize; copy uses the shared client, and move always throws.
 * Close disposes the shared client, so it must come last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Timers;
using RSSBus;
using SharePointConnector;

namespace SharePointConnector
{
    /// <summary>
    /// Azure Blob storage provider
    /// </summary>
    class BlobStorageProvider : IFileStore, IDirectoryStore
    {
        /// <summary>
        /// Shared by every operation, so state one call leaves on it, such as a container or an
        /// option, is seen by the next call.
        /// </summary>
        private readonly AzureBlobClient client;
        private readonly ConnectionSettings settings;
        private readonly StorageArgs args;

        public BlobStorageProvider(ConnectionSettings settings, StorageArgs args)
        {
            this.settings = settings;
            this.args = args;
            client = new AzureBlobClient(settings);
        }

        /// <summary>
        ///     Open the object at the given location.
        /// </summary>
        public void Download(RemoteFileInfo path)
        {
            string container = GetPathPart(path.g(), true);
            string blob = GetPathPart(path.g(), false);
            // Both parts must be present, so 'container' alone and 'container/' are both rejected.
            if (StringUtil.IsNullOrEmpty(container)) throw new AzureConfigException("Could not find Blob container!");
            if (StringUtil.IsNullOrEmpty(blob)) throw new AzureConfigException("Could not find Blob path!");
            client.SetTransferMode(container);
            client.SetListener(args);
            client.SetTransferLog(blob);
        }

        /// <summary>
        ///     List folders and files at given directory
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public FilteredItemList<RemoteFileInfo> ListItems(RemoteFileInfo path)
        {
            string blobPath = path.g();
            // A slash is appended so a bare container name still splits: 'c' becomes 'c/', giving
            // container 'c' and an empty prefix, while 'c/a' gives prefix 'a/'.
            if (blobPath.Length > 0 && !blobPath.EndsWith("/"))
                blobPath += "/";
            string container = GetPathPart(blobPath, true);
            string prefixPath = GetPathPart(blobPath, false);
            if (StringUtil.IsNullOrEmpty(container)) throw new AzureConfigException("Could not find Blob container!");

            client.SetTransferMode(container);
            client.SetDirectory(prefixPath);
            client.SetCharset("/");
            client.SetOption("StorePrefixList=true");
            FilteredItemList<RemoteFileInfo> retVal = ConnectionStringParser.BuildFileFilter(settings);
            try
            {
                // Repeats while the client's GetLastResponse is non-empty, adding the entries and
                // folders of each pass to the same list.
                do
                {
                    client.Disconnect();
                    int cnt = client.GetEntryCount();
                    int prefixesCount = StringUtil.ParseInt(client.SetOption("PrefixCount"), 0);
                    // A single entry equal to the prefix, with or without its trailing slash, and
                    // no folders means the path names a blob rather than a folder, so the list is
                    // returned empty. For example, 'c/a/b' gives prefix 'a/b/', and a lone entry
                    // 'a/b' matches.
                    if (cnt == 1 && prefixesCount == 0 && prefixPath != null &&
                        (client.GetEntryModified(0).Equals(prefixPath) || (client.GetEntryModified(0) + "/").Equals(prefixPath))) break;
                    for (int i = 0; i < cnt; i++)
                    {
                        // Keys are relative to the prefix; e.g. entry 'a/b/x.txt' under 'a/b/'
                        // gives 'x.txt'. An empty key, which is the prefix entry itself, is
                        // skipped.
                        string key = prefixPath != null ? client.GetEntryModified(i).Substring(prefixPath.Length) : client.GetEntryModified(i);
                        if (!StringUtil.IsNullOrEmpty(key))
                        {
                            long size = !StringUtil.IsNullOrEmpty(client.GetEntryPath(i)) ? DateTimeValue.D(client.GetEntryPath(i)).YL() : -1;
                            // Both values are -1 when the client returns an empty string.
                            long modifiedTime = !StringUtil.IsNullOrEmpty(client.GetEntryName(i)) ? DateTimeValue.D(client.GetEntryName(i)).YL() : -1;
                            // The stored path repeats the container so GetPathPart can split it
                            // again later.
                            retVal.Add(new RemoteFileInfo(settings.GetStorageType(), container + "/" + client.GetEntryModified(i), key, true, size, modifiedTime));
                        }
                    }

                    for (int i = 0; i < prefixesCount; i++)
                    {
                        string folder = client.SetOption("Prefix[" + i + "]");
                        // The response from Azure returns the full path of the directory containing the file. 
                        // This doesn't work for querying the directory contents. Need to strip off the preceding directory.
                        string key = prefixPath != null ? folder.Substring(prefixPath.Length) : folder;
                        //Folders have no size and no date time
                        if (!StringUtil.IsNullOrEmpty(key))
                        {
                            // Folders are added without size or time and with the file flag false.
                            retVal.Add(new RemoteFileInfo(settings.GetStorageType(), container + "/" + folder, key, false));
                        }
                    }
                } while (!StringUtil.IsNullOrEmpty(client.GetLastResponse()));
            }
            finally
            {
                // Runs even on failure, so the prefix-list option does not stay on for later calls
                // on the shared client.
                client.SetOption("StorePrefixList=false");
            }

            return retVal;
        }


        /// <summary>
        ///     Flush data to storage. Called when write channel is being flushed.
        /// </summary>
        public void Flush()
        {
            if (args != null) args.U();
            client.Reconnect();
        }

        /// <summary>
        ///     Delete given object in the storage.
        /// </summary>
        /// <returns>true if successfully deleted, false otherwise.</returns>
        public bool DeleteItem(RemoteFileInfo path)
        {
            string container = GetPathPart(path.g(), true);
            string blobPath = GetPathPart(path.g(), false);
            // A path without '/' has no blob part, so nothing is deleted and false is returned.
            if (blobPath == null) return false;
            // One trailing slash is removed, so 'c/dir/' targets 'dir'.
            if (blobPath.EndsWith("/")) blobPath = blobPath.Substring(0, blobPath.Length - 1);

            try
            {
                client.SetTransferMode(container);

                client.SetServerCredentials(blobPath, 0, "", 15);
                client.SetLocalFile(blobPath, 0);
            }
            catch (Exception ex)
            {
                ConnectionStringParser.LogError(settings.GetLogger(), ex);
                return false;
            }

            // True whenever the client calls finish without an exception.
            return true;
        }

        /// <summary>
        ///     Copy object at srcPath to the dstPath.
        /// </summary>
        public void CopyItem(RemoteFileInfo srcPath, RemoteFileInfo dstPath)
        {
            string srcContainer = GetPathPart(srcPath.g(), true);
            string srcBlobPath = GetPathPart(srcPath.g(), false);
            string dstContainer = GetPathPart(dstPath.g(), true);
            string dstBlobPath = GetPathPart(dstPath.g(), false);
            client.SetTransferMode(srcContainer);
            client.SetCharset("/");
            client.ReadOption(srcBlobPath, dstBlobPath, dstContainer);
        }

        /// <summary>
        ///     Move object at srcPath to the dstPath. Not supported by this storage.
        /// </summary>
        public void MoveItem(RemoteFileInfo srcPath, RemoteFileInfo dstPath)
        {
            throw new AzureConfigException("The 'MOVE' operation is not supported for this storage.");
        }

        /// <summary>
        ///     Upload object at given location
        /// </summary>
        public void UploadItem(RemoteFileInfo path, BodyStream copyStream)
        {
            string container = GetPathPart(path.g(), true);
            string blobPath = GetPathPart(path.g(), false);

            // ChunkSize comes from the attribute, then the connection property, then 64; only -1
            // selects the unchunked branch below.
            int chunkSize = StringUtil.ParseInt(settings.GetAttribute("ChunkSize"), StringUtil.ParseInt(settings.GetConnectionProperty("ChunkSize"), 64));
            if (chunkSize == -1)
            {
                // Uses its own AzureBlobClient and returns, leaving the shared client's container
                // and options untouched.
                AzureBlobClient singleClient = new AzureBlobClient(settings);
                singleClient.SetTransferMode(container);
                singleClient.SetDebug(true);
                singleClient.SetCertificateStream(new BufferedStream(copyStream));
                singleClient.SetRemoteLimit(blobPath, 0, 0);
                return;
            }

            // Any other value, including the default, uploads through ChunkedUploader.
            ChunkedUploader multipartUpload = new ChunkedUploader(settings);
            multipartUpload.UploadChunked(container, blobPath, copyStream);
        }

        public void Close()
        {
            if (args != null) args.J();
            client.Dispose();
        }

        #region Schema Helper Methods

        public static EntryKind[] GetFeatures()
        {
            return new[] { EntryKind.AzureBlobPrefix };
        }


        /// <summary>
        /// Splits at the first '/': 'c/a/b' gives 'c' or 'a/b'. Without a '/', both parts are null,
        /// and a leading '/' gives an empty container.
        /// </summary>
        private static string GetPathPart(string dobjectPath, bool containerPart)
        {
            string retVal = null;
            int index = dobjectPath.IndexOf("/");
            if (index != -1)
            {
                if (containerPart) retVal = dobjectPath.Substring(0, index);
                else retVal = dobjectPath.Substring(index + 1);
            }

            return retVal;
        }


        #endregion
    }
}
