/*
 * Uploads a stream to Dropbox through a concurrent upload session. UploadConcurrently starts a
 * session, reads the stream in fixed-size chunks and hands one DropboxAppendSessionJob per chunk
 * to an UploadScheduler, each carrying its byte offset. At end of stream it polls
 * UploadSessionTracker until every handed-over job has reported. It then rethrows any recorded
 * failure, or finishes the session at the target path in overwrite mode. The tracker is the state
 * shared between this thread and the jobs.
 */
using System;
using System.IO;
using System.Threading;
using RSSBus;

namespace SharePointConnector
{
	sealed class DropboxChunkedUploader
	{
		private static object syncRoot = new object();
		private readonly ConnectionSettings settings;

		public DropboxChunkedUploader(ConnectionSettings settings)
		{
			this.settings = settings;
		}

		public void UploadConcurrently(string path, BodyStream inputStream)
		{
			// ChunkSize comes from the attribute, then the connection property, then 4. It is
			// multiplied by 1024 * 1024, so 4 gives 4194304 bytes and 8 gives 8388608.
			int chunkSize = StringUtil.ParseInt(settings.GetAttribute("ChunkSize"), StringUtil.ParseInt(settings.GetConnectionProperty("ChunkSize"), 4));

			if (chunkSize == 0 || chunkSize % 4 != 0) {
				throw new RSBException("DropboxConcurrentUploadManager", "The specified chunk size is not a multiple of 4. The data uploaded with concurrent sessions must be multiple of 4194304bytes.");
			}

			int bufferSize = chunkSize * 1024 * 1024;

			HttpRequestConfig request = DropboxRequests.CreateRequest(settings, false);
			string sessionId = StartSession(request);

			long offset = 0;

			int count = 0;
			UploadSessionTracker queue = new UploadSessionTracker();
			UploadScheduler uploadThreadPool = new UploadScheduler(queue, StringUtil.ParseInt(settings.GetConnectionProperty("MaxThreads"), 5));

			while (true)
			{
				// A new array for every chunk, because the job keeps a reference to it while it
				// runs on another thread.
				byte[] buffer = new byte[bufferSize];
				int readCount = 0;

				try
				{
					readCount = inputStream.D(buffer, 0, bufferSize);

					if (readCount > 0)
					{
						// A short read replaces the buffer with ChunkBuffer's result built from
						// the first readCount bytes.
						if (readCount != bufferSize)
						{
							ChunkBuffer noneZeroByteArray = new ChunkBuffer();
							noneZeroByteArray.t(buffer, 0, readCount);

							buffer = noneZeroByteArray.n();
						}

						// count is incremented first, so jobs are numbered from 1 and count equals
						// the number handed over. offset is the position of this chunk's first
						// byte, so the third 4 MB chunk starts at 8388608. Only a short read sets
						// isLast, so a stream whose length is an exact multiple of the buffer
						// sends no chunk with close set.
						uploadThreadPool.P(new DropboxAppendSessionJob(++count, sessionId, buffer, offset, readCount != bufferSize, settings));

						offset += readCount;
					}
					else
					{
						// Polls, calling SJ on syncRoot with 20 under the lock, until the
						// completed count reaches count. Failures count as completed, so a failed
						// job does not hold up this loop.
						do
						{
							lock (syncRoot) StringUtil.SJ(syncRoot, 20);
						} while (queue.GetCompletedCount() < count);

						if (queue.GetError() != null)
						{
							throw new RSBException("DropboxConcurrentUploadManager", StringUtil.Td(queue.GetError()));
						}

						// By now offset equals the total number of bytes read, which the finish
						// call commits.
						FinishSession(path, request, sessionId, offset);
						break;
					}
				}
				catch (IOException e)
				{
					ConnectionStringParser.LogError(settings.GetLogger(), e);
					throw new RSBException("DropboxConcurrentUploadManager", StringUtil.Td(e));
				}
			}
		}

		/// <summary>
		/// Reuses the request from StartSession, changing the URL and adding a Dropbox-API-Arg with
		/// the session id, the total offset, the commit path and overwrite mode.
		/// </summary>
		private static void FinishSession(string path, HttpRequestConfig request, string sessionId, long offset)
		{
			request.SetUrl("https://content.dropboxapi.com/2/files/upload_session/finish");

			JsonArgBuilder j = new JsonArgBuilder();
			j.P(false);
			j.v("/json/cursor/session_id", sessionId, JsonFieldOptions<JsonValue>.ajk);
			j.v("/json/cursor/offset", StringUtil.aug(offset), JsonFieldOptions<JsonValue>.ajl);
			j.v("/json/commit/path", path, JsonFieldOptions<JsonValue>.ajk);
			j.v("/json/commit/mode", "overwrite", JsonFieldOptions<JsonValue>.ajk);

			request.AddHeader("Dropbox-API-Arg", j.ToString());

			new HttpClient().q(new HttpExecution(request));
		}

		/// <summary>
		/// Opens a session with session_type concurrent and returns the /json/session_id value read
		/// from the response text.
		/// </summary>
		private static string StartSession(HttpRequestConfig request)
		{
			request.SetUrl("https://content.dropboxapi.com/2/files/upload_session/start");
			request.SetContentType("application/octet-stream");

			JsonArgBuilder j = new JsonArgBuilder();
			j.P(false);

			request.AddHeader("Dropbox-API-Arg", "{\"session_type\":\"concurrent\"}");

			string stringFromInput = new HttpClient().q(new HttpExecution(request));

			JsonReaderWrapper reader = new JsonReaderWrapper();
			reader.SetTrackComments(true);
			reader.SetKeyName(stringFromInput);
			reader.MoveNext();
			reader.SetInput("/json/session_id");

			string returnValue = StringUtil.Jv(reader.GetStringContent(), true);
			return returnValue;
		}
	}

	/// <summary>
	/// One append call: sends its data at offset within the shared session and adds close when
	/// isLast is set.
	/// </summary>
	sealed class DropboxAppendSessionJob : Job
	{
		private readonly int index;
		private readonly string sessionId;
		private readonly long offset;
		private readonly byte[] data;
		private readonly bool isLast;
		private readonly ConnectionSettings settings;

		public DropboxAppendSessionJob(int index, string sessionId, byte[] data, long offset, bool isLast, ConnectionSettings settings)
		{
			this.index = index;
			this.sessionId = sessionId;
			this.offset = offset;
			this.data = data;
			this.isLast = isLast;
			this.settings = settings;
		}

		public void Run(JobContext context)
		{
			HttpRequestConfig request = DropboxRequests.CreateRequest(settings, false);
			request.SetUrl("https://content.dropboxapi.com/2/files/upload_session/append_v2");
			request.SetContentType("application/octet-stream");

			JsonArgBuilder j = new JsonArgBuilder();
			j.P(false);
			j.v("/json/cursor/session_id", sessionId, JsonFieldOptions<JsonValue>.ajk);
			j.v("/json/cursor/offset", StringUtil.aug(offset), JsonFieldOptions<JsonValue>.ajl);

			if (isLast)
			{
				j.v("/json/close", StringUtil.Yz(isLast), JsonFieldOptions<JsonValue>.m);
			}
			request.AddHeader("Dropbox-API-Arg", j.ToString());


			HttpExecution stringFromInput = new HttpExecution(request);
			stringFromInput.a(data);


			stringFromInput.V();
		}

		public string GetJobName()
		{
			return "DropboxAppendSessionJob-" + index;
		}
	}
	/// <summary>
	/// Counts finished jobs so the uploader knows when all chunks are done. Interlocked is used
	/// because workers report from their own threads. error holds the most recent failure only.
	/// </summary>
	sealed class UploadSessionTracker : JobListener
	{
		private int completed = 0;
		private Exception error;

		public void OnJobQueued(JobContext context) { }
		public void OnJobStarted(JobContext context) { }
		public void OnJobPaused(JobContext context) { }
		public void OnJobProgress(JobContext context, Job job) { }

		public void OnJobSucceeded(JobContext context, Job job)
		{        
			Interlocked.Increment(ref completed);
		}

		public void OnJobFailed(JobContext context, Job job, Exception exception)
		{        
			Interlocked.Increment(ref completed);
			error = exception;
		}

		public Exception GetError()
		{
			return error;
		}

		public int GetCompletedCount()
		{
			return completed;
		}
	}
}
