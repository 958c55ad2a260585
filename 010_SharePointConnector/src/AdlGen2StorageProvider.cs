using System;
using System.Collections.Generic;
using RSSBus;

namespace SharePointConnector
{
    /// <summary>
    /// ADLS Gen2 default storage implementation
    /// </summary>
    sealed class AdlGen2StorageProvider : IFileStore, IDirectoryStore
    {
        private readonly ConnectionSettings settings;
        private readonly StorageArgs args;
        private readonly DataLakeRequestSender sender;

        internal AdlGen2StorageProvider(ConnectionSettings settings, StorageArgs args)
        {
            this.settings = settings;
            if (this.settings != null)
            {
                // Registers the JSON paths of the Gen2 error message and code so failed responses
                // report the service's own error.
                StringUtil.wv(this.settings.GetItem(), new string[]
                {
                    "/json/error/message"
                },
                new string[]
                {
                    "/json/error/code"
                });
            }
            this.args = args;
            sender = new DataLakeRequestSender();
        }

        /// <summary>
        /// Issues a GET on the given path and passes the content to the storage arguments.
        /// </summary>
        /// <param name="path"></param>
        public void Download(RemoteFileInfo path)
        {
            String relPath = AdlGen2RequestUtil.BuildPath(settings.GetProperty("ADLGen2FileSystem"), path.g(), false);
            String requestUrl = settings.GetProperty("ADLGen2Domain") + relPath;
            sender.UploadStream(settings.GetItem(), args, requestUrl, settings.GetProperty("ADLGen2Account"), "GET", null);
        }

        /// <summary>
        ///     List folders and files at given directory
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public FilteredItemList<RemoteFileInfo> ListItems(RemoteFileInfo path)
        {
            AdlGen2DirectoryLister fileStatus = new AdlGen2DirectoryLister(sender, settings);
            FilteredItemList<RemoteFileInfo> results = fileStatus.ListPaths(path.g());
            return results;
        }

        /// <summary>
        ///     Flush data to storage. Called when write channel is being flushed.
        /// </summary>
        public void Flush()
        {
            if (args != null)
            {
                args.U();
            }
            sender.CompleteSession();
        }

        /// <summary>
        /// Delete the object specified. Folders are deleted recursively.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool DeleteItem(RemoteFileInfo path)
        {
            try
            {
                string searchStart;

                searchStart = path.g();

                if (searchStart.EndsWith("/"))
                    searchStart = searchStart.Substring(0, searchStart.Length - 1);

                string continuation = null;

                do
                {
                    string relPath = AdlGen2RequestUtil.BuildPath(settings.GetProperty("ADLGen2FileSystem"), searchStart, false);
                    string requestUrl = settings.GetProperty("ADLGen2Domain") + relPath + "?recursive=true";

                    if (!StringUtil.IsNullOrEmpty(settings.GetAttribute("Timeout")))
                    {
                        requestUrl = requestUrl + "&timeout=" + settings.GetAttribute("Timeout");
                    }

                    if (continuation != null)
                    {
                        // A recursive delete may need several calls; the loop repeats while the
                        // service returns a continuation.
                        requestUrl = requestUrl + "&continuation=" + continuation;
                    }

                    sender.SendRequest(settings.GetItem(), requestUrl, settings.GetProperty("ADLGen2Account"), "DELETE", null);

                    // The continuation is taken from the response to this request.
                    continuation = null;
                    HeaderMap responseHeaders = sender.GetResponseHeaders();
                    if (responseHeaders != null && responseHeaders.ContainsKey("x-ms-continuation"))
                    {
                        continuation = (string)responseHeaders.w("x-ms-continuation");
                    }
                } while (continuation != null);
            }
            catch (Exception ex)
            {
                ConnectionStringParser.LogError(settings.GetLogger(), ex);
                return false;
            }
            return true;
        }

        /// <summary>
        ///     Copy object at srcPath to the dstPath. Not supported by ADLS Gen 2 storage provider.
        /// </summary>
        public void CopyItem(RemoteFileInfo srcPath, RemoteFileInfo dstPath)
        {
            throw new AzureConfigException("The 'COPY' operation is not supported for this storage.");
        }

        /// <summary>
        ///    Move object at srcPath to the dstPath. Not supported by ADLS Gen2 storage.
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
            new AdlGen2ConcurrentUploader(settings).UploadConcurrently(path.g(), copyStream);
        }

        /// <summary>
        /// Closes the content stream before the HTTP session.
        /// </summary>
        public void Close()
        {
            // Close the stream.
            if (args != null)
            {
                args.J();
            }
            sender.CloseSession();
        }

        #region Schema Helper Methods

        public static EntryKind[] GetFeatures()
        {
            return new[] { EntryKind.AzureDataLakeGen2Directory, EntryKind.AzureDataLakeGen2File };
        }
        #endregion
    }
}
