/*
 * Uploads a body stream to one blob as blocks sent in parallel, and finishes only after all of
 * them are done. It reads chunk-sized pieces, gives each a new block id that is recorded on a
 * coordinating AzureBlobClient, and queues one UploadPartJob per piece on an UploadScheduler. That
 * scheduler reports to an UploadProgressTracker, which counts finished jobs. When the stream is
 * exhausted, the method polls the tracker until every queued part has been counted, rethrows any
 * recorded failure, and only then calls SetSetting for the blob.
 */
using System;

namespace SharePointConnector
{
  internal class ChunkedUploader
  {
    private readonly ConnectionSettings settings;

    public ChunkedUploader(ConnectionSettings settings)
    {
      this.settings = settings;
    }

    public void UploadChunked(string container, string blobName, BodyStream body)
    {
      // The size is in megabytes, taken from the ChunkSize attribute, else the ChunkSize
      // connection property, else 64. The default is therefore 64 * 1024 * 1024 = 67108864 bytes,
      // and a value of 2048 or more overflows the int multiplication.
      int chunkSize = StringUtil.ParseInt(settings.GetAttribute("ChunkSize"), StringUtil.ParseInt(settings.GetConnectionProperty("ChunkSize"), 64)) * 1024 * 1024;
      AzureBlobClient client = new AzureBlobClient(settings);
      client.SetTransferMode(container);
      client.SetDebug(true);
      client.SetRemoteLimit(blobName, 0, 0L);
      int partCount = 0;
      UploadProgressTracker tracker = new UploadProgressTracker();
      // MaxThreads defaults to 5.
      UploadScheduler scheduler = new UploadScheduler(tracker, StringUtil.ParseInt(settings.GetConnectionProperty("MaxThreads"), 5));
      while (true)
      {
        // A new array is allocated for each chunk because every queued job keeps its own array
        // until it runs.
        byte[] buffer = new byte[chunkSize];
        int read = 0;
        try
        {
          read = body.D(buffer, 0, chunkSize);
          if (read > 0)
          {
            // After a short read, the buffer is replaced by what ChunkBuffer returns; a full read
            // is queued as it is.
            if (read != chunkSize)
            {
              ChunkBuffer chunk = new ChunkBuffer();
              chunk.t(buffer, 0, read);
              buffer = chunk.n();
            }

            string blockId = StringUtil.BC(StringUtil.U());
            client.SetOption(blockId, 1);
            scheduler.P(new UploadPartJob(++partCount, container, blobName, blockId, buffer, settings));
          }
          else
          {
            // Loops until the tracker has counted as many jobs as were queued. Failed jobs are
            // counted as well, so a failure does not stall this wait. With an empty stream,
            // partCount is 0 and the loop body runs once.
            do
            {
              lock (SyncRoot)
              {
                StringUtil.SJ(SyncRoot, 20);
              }
            } while (tracker.GetCompletedCount() < partCount);

            // The failure is reported only after every part has finished, and only the last one
            // the tracker stored is reported.
            if (tracker.GetFailure() != null)
            {
              throw new RSSBus.RSBException("AzureBlobConcurrentUploadManager", StringUtil.Td(tracker.GetFailure()));
            }

            client.SetSetting(blobName, "");
            return;
          }
        }
        catch (System.IO.IOException ex)
        {
          ConnectionStringParser.LogError(settings.GetLogger(), (System.Exception) ex);
          throw new RSSBus.RSBException("AzureBlobConcurrentUploadManager", StringUtil.Td(ex));
        }
      }
    }

    private static readonly object SyncRoot = new object();
  }
}
