namespace SharePointConnector
{
    /// <summary>
    /// What ArchiveSession, ArchiveWriter, AttachmentWrapper, FileWrapper are as IArchiveEvents.
    /// No caller goes through the interface itself, so it holds no member.
    /// </summary>
    internal interface IArchiveEvents
    {
    }
}
