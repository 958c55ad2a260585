/*
 * Uploads a stream to an ADLS Gen2 path in three phases. A PUT creates the file, then each chunk
 * read from the stream becomes an AdlGen2AppendJob at its byte offset, run on an UploadScheduler
 * limited to the configured thread count, and a final PATCH flushes at the total length.
 * UploadProgressListener counts finished jobs and records failures, and the reader waits until
 * that count matches the number of submitted parts before checking for a failure and flushing.
 * Because every append carries its own position, jobs may finish in any order.
 */
using System;
using System.IO;
using System.Threading;
using RSSBus;

namespace SharePointConnector
{
    //// <summary>
    //// Provides concurrent upload implementation for ADLS Gen2
    //// </summary>
    sealed class AdlGen2ConcurrentUploader
    {
        #region Public constructors
        private readonly ConnectionSettings settings;

        //// <summary>
        //// public constructor.
        //// </summary>
        public AdlGen2ConcurrentUploader(ConnectionSettings settings)
        {
            this.settings = settings;

        }
        #endregion


        #region Public methods

        public void UploadConcurrently(string path, BodyStream copyStream)
        {
            // Chunk size is in megabytes: the ChunkSize attribute, else the connection property,
            // else 10. For example, 10 becomes 10485760 bytes.
            int chunkSize = StringUtil.ParseInt(settings.GetAttribute("ChunkSize"), StringUtil.ParseInt(settings.GetConnectionProperty("ChunkSize"), 10));
                int chunkSizeMB = chunkSize*1024*1024;
                string relPath = AdlGen2RequestUtil.BuildPath(settings.GetProperty("ADLGen2FileSystem"), path, false);
                string sUrl = settings.GetProperty("ADLGen2Domain") + relPath;

                // now create the file
                DataLakeRequestSender sender = new DataLakeRequestSender();
                sender.SendRequest(settings.GetItem(), sUrl + "?resource=file&timeout=901", settings.GetProperty("ADLGen2Account"), "PUT", null);
                // Offset of the next chunk; with 10 MB chunks the third part is appended at
                // position 20971520.
                long currentPos = 0;

                int partNumber = 0;
                UploadProgressListener callback = new UploadProgressListener();
                UploadScheduler parallelOps = new UploadScheduler(callback, settings.GetMaxThreads());

                while (true)
                {
                    // A fresh array is needed on each pass because the queued job keeps a
                    // reference to it until it runs; reusing one buffer would overwrite chunks not
                    // yet sent.
                    byte[] buffer = new byte[chunkSizeMB];
                    int cnt = 0;

                    try
                    {
                        cnt = copyStream.D(buffer, 0, chunkSizeMB);
                        if (cnt > 0)
                        {
                            if (cnt != chunkSizeMB)
                            {
                                ChunkBuffer stream = new ChunkBuffer();
                                stream.t(buffer, 0, cnt);
                                buffer = stream.n();
                            }

                            // partNumber is incremented first, so parts are numbered from 1, and
                            // the job captures currentPos before it advances by cnt.
                            parallelOps.P(new AdlGen2AppendJob(++partNumber, sUrl, buffer, currentPos, settings));
                            currentPos += cnt;
                        }
                        else
                        {
                            // At end of stream, StringUtil.SJ(waitLock, 20) repeats until the
                            // listener's completed count reaches partNumber. Failed jobs also
                            // count toward it, and an empty stream with zero parts passes straight
                            // through.
                            do
                            {
                                lock (waitLock)
                                {
                                    StringUtil.SJ(waitLock, 20);
                                }
                            } while (callback.GetCompletedCount() < partNumber);

                            // Checked only after every submitted part has reported, so one failure
                            // anywhere aborts the upload before the flush.
                            if (callback.GetFailure() != null)
                            {
                                throw new RSBException("AzureDataLakeGen2ConcurrentUploadManager", StringUtil.Td(callback.GetFailure()));
                            }

                            // The flush position is the sum of all chunk lengths, so an empty
                            // stream flushes at position 0.
                            sender.SendRequest(settings.GetItem(), sUrl + "?action=flush&position=" + currentPos + "&retainUncommittedData=false&timeout=901", settings.GetProperty("ADLGen2Account"), "PATCH", null);
                            return;
                        }
                    }
                    catch (IOException ioe)
                    {
                        ConnectionStringParser.LogError(settings.GetLogger(), ioe);
                        throw new RSBException("AzureDataLakeGen2ConcurrentUploadManager", StringUtil.Td(ioe));
                    }
                }
		}
        /// <summary>
        /// This field is static, so one lock object is shared by every uploader instance.
        /// </summary>
        private static object waitLock = new Object();
        #endregion
    }

    //// <summary>
    //// Sends single data chunk to ADLS Gen2
    //// </summary>
    internal sealed class AdlGen2AppendJob : Job
    {
        //// <summary>
        //// public constructor.
        //// </summary>
        public AdlGen2AppendJob(int partNum, String sUrl, byte[] byteBuffer, long currPos, ConnectionSettings settings)
        {
            partNumber = partNum;
            url = sUrl;
            position = currPos;
            data = byteBuffer;
            this.settings = settings;
        }

        public void Execute(JobContext ctx)
        {
            DataLakeRequestSender sender = new DataLakeRequestSender();

            // Each job uses its own sender because a sender keeps the last request in a field and
            // jobs run concurrently. The PATCH appends data at this chunk's offset.
            sender.SendRequestWithBody(settings.GetItem(), url + "?action=append&position=" + position + "&timeout=901", settings.GetProperty("ADLGen2Account"), "PATCH", null, data);
        }

        public String GetJobName()
        {
            // The part number makes each job name distinct within one upload.
            return "AzureDataLakeGen2AppendSessionJob-" + partNumber;
        }

        #region Private Local Variables
        private readonly int partNumber;
        private readonly string url;
        private readonly long position;
        private readonly byte[] data;
        private readonly ConnectionSettings settings;
        #endregion
    }

    //// <summary>
    //// Callback class for Parallel APPEND operations.
    //// </summary>
    internal sealed class UploadProgressListener : JobListener
    {
        public void OnStarting(JobContext ctx)
        {
        }

        public void OnPausing(JobContext ctx)
        {
        }

        public void OnResuming(JobContext ctx)
        {
        }

        public void OnProgress(JobContext ctx, Job job)
        {
        }

        public void OnCompleted(JobContext ctx, Job job)
        {
            // Interlocked keeps concurrent completions from being lost; the reader only compares
            // this count with partNumber.
            System.Threading.Interlocked.Increment(ref completedCount);
        }

        public void OnFailed(JobContext ctx, Job job, Exception ex)
        {
            // Only the last reported exception is kept, and it is stored before the count is
            // raised.
            failure = ex;
            System.Threading.Interlocked.Increment(ref completedCount);
        }

        public Exception GetFailure()
        {
            return failure;
        }

        public int GetCompletedCount()
        {
            return completedCount;
        }

        private int completedCount = 0;
        private Exception failure;
    }
} 
