namespace SharePointConnector
{
    /// <summary>
    /// The kind of store or entry a path names: the storage services StorageFactory knows (by
    /// their names and their URI schemes) and the entry kinds their listings give.
    /// </summary>
    internal enum EntryKind
    {
        None, Unknown, undefined, Local, File, RelativePath, Stream, Http, Https, WebService,
        Ftp, Ftps, Sftp, S3, AmazonS3, S3Compatible, S3CompatibleStorage, Wasabi, Linode,
        AzureBlob, AzureBlobPrefix, AzureFile, AzureDataLake, AzureDataLakeGen2File, AzureDataLakeGen2Directory,
        Abfs, Abfss, HiveHDFSFile, Box, Dropbox, GoogleDrive, GoogleCloudStorage, OneDrive,
        SharePoint, SharePointRest, IbmObjectStorage, Oracle, OracleObjectStorage, OracleStorage,
        azureblob, azuredatalakestore, blobtable, box, boxtable, cmisserver, dropbox, dropboxtable,
        ftp, gdrive, googleCloudStorage, googledrivetable, http, nativesp, onedrive, openstack,
        s3, sftp, sprest, spssl, spsslonline, wasabi
    }
}
