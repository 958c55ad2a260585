/*
 * Uploads one block of a chunked upload as a scheduler job. Run builds its own AzureBlobClient
 * from the shared settings, selects the container, loads the block bytes and calls GetSetting with
 * the blob name and block id. Jobs share only the settings object; each one holds the array
 * ChunkedUploader allocated for its chunk.
 */
namespace SharePointConnector
{
  internal sealed class UploadPartJob : Job
  {
    private readonly int partNumber;
    private readonly string container;
    private readonly byte[] data;
    private readonly string blobName;
    private readonly string blockId;
    private readonly ConnectionSettings settings;

    public UploadPartJob(int partNumber, string container, string blobName, string blockId, byte[] data, ConnectionSettings settings)
    {
      this.partNumber = partNumber;
      this.container = container;
      this.data = data;
      this.blobName = blobName;
      this.blockId = blockId;
      this.settings = settings;
    }

    public void Run(JobContext context)
    {
      AzureBlobClient client = new AzureBlobClient(settings);
      client.SetTransferMode(container);
      client.SetPrivateKey(data);
      client.GetSetting(blobName, blockId);
    }

    public string GetJobName()
    {
      // The name carries the part number ChunkedUploader assigns, which starts at 1.
      return "AzureBlobUploadPartJob-" + partNumber;
    }
  }
}
