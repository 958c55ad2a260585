/*
 * Counts finished upload jobs for ChunkedUploader, counting failures as finished and keeping the
 * most recent error. The counter is updated with Interlocked so that concurrent completions are
 * each counted. ChunkedUploader polls GetCompletedCount until it reaches the number of queued
 * parts, then checks GetFailure.
 */
using System;

namespace SharePointConnector
{
  internal sealed class UploadProgressTracker : JobListener
  {
    private int completedCount = 0;
    private System.Exception failure;

    public void OnJobQueued(JobContext context)
    {
    }

    public void OnJobStarted(JobContext context)
    {
    }

    public void OnJobPaused(JobContext context)
    {
    }

    public void OnJobWaiting(JobContext context, Job job)
    {
    }

    public void OnJobCompleted(JobContext context, Job job)
    {
      System.Threading.Interlocked.Increment(ref completedCount);
    }

    /// <summary>
    /// A later failure overwrites an earlier one.
    /// </summary>
    public void OnJobFailed(JobContext context, Job job, System.Exception error)
    {
      System.Threading.Interlocked.Increment(ref completedCount);
      failure = error;
    }

    public System.Exception GetFailure()
    {
      return failure;
    }

    public int GetCompletedCount()
    {
      return completedCount;
    }
  }
}
