/*
 * Defines the messages a background worker receives: a base type that stamps its UTC creation time
 * and carries a string payload, and a subclass that adds a job kind from a fixed set of values.
 */
using System;

namespace DALRITRO.SharedModels
{
    [Serializable]
    public abstract class WorkerMessageWithData 
    {
        public WorkerMessageWithData() 
        {
            CreatedAt = DateTime.UtcNow;
        }

        public DateTime CreatedAt { get; set; }

        public string BlobData { get; set; }
    }

	[Serializable]
    public class ApplicationWorkerMessage : WorkerMessageWithData
    {
	    public ApplicationWorkerMessage() 
	    {
	        // The base constructor has already set CreatedAt by this point, and the payload starts
	        // as an empty string instead of null.
	        this.BlobData = "";
	    }

	    public ApplicationWorkerMessageType MessageType { get; set; }
    }

    public enum ApplicationWorkerMessageType
    {
        Email,
        DailyCommentDigest, 
        WeeklyCommentDigest,
        PackExpiry,
        LicenceAudit,
        SignUpReminder,
        InviteReminder,
        InboxMonitoring,
        O365Monitoring,
		UpdateDeletion,
		RoadmapDeletion,
        TrackerUpdate,
        StoryDownloadDeletion,
        StatsAudit,
        TrialWorker,
        MalwareDetected
    }
}
