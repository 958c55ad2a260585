/// <summary>
/// Reads the bytes of a local file one at a time: H() gives the next byte or -1, lB() closes
/// the file.
/// </summary>
internal class FileReader
{
    private readonly System.IO.Stream stream;

    public FileReader(SalesforceConnector.DirectoryReader file)
    {
        stream = System.IO.File.OpenRead(file.GetFullPath());
    }

    public int H() { return stream.ReadByte(); }

    public void lB() { stream.Dispose(); }
}
