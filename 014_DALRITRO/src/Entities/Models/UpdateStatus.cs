/*
 * Describes the state of one update, keyed by a Guid. The three factories produce an in-progress,
 * complete or failed status, filling Result only on completion and Error only on failure.
 * UpdateStatusException carries a numeric code and a message.
 */
using System;

namespace DALRITRO.Entities.Models
{
    public class UpdateStatus
    {
        public enum Status
        {
            Inprogress,
            Complete,
            Failed
        }

        public Status CurrentStatus { get; set; }
        public Guid UpdateID { get; set; }
        public string ExtraData { get; set; }
        public string Result { get; set; }
        /// <summary>
        /// Among the factories, only CreateFailedStatus sets this; elsewhere it stays null.
        /// </summary>
        public UpdateStatusException Error { get; set; }

        /// <summary>
        /// CurrentStatus defaults to Inprogress, the enum's zero value, with Result, ExtraData and
        /// Error null.
        /// </summary>
        public UpdateStatus()
        {

        }

        public UpdateStatus(Status currentStatus, Guid updateID, string extraData)
        {
            CurrentStatus = currentStatus;
            UpdateID = updateID;
            ExtraData = extraData;
        }

        public static UpdateStatus CreateInProgressStatus(Guid updateID, string extraData = null)
        {
            return new UpdateStatus( Status.Inprogress, updateID, extraData );
        }

        public static UpdateStatus CreateCompleteStatus(Guid updateID, string data, string extraData = null)
        {
            // The initializer sets Result after the constructor runs, leaving Error null.
            return new UpdateStatus(Status.Complete, updateID, extraData)
            {
                Result = data
            };
        }

        public static UpdateStatus CreateFailedStatus(Guid updateID, UpdateStatusException error, string extraData = null)
        {
            return new UpdateStatus(Status.Failed, updateID, extraData)
            {
                Error = error
            };
        }
    }

    public class UpdateStatusException
    {
        public int StatusCode { get; set; }
        public string Message { get; set; }

        public UpdateStatusException()
        {

        }

        public UpdateStatusException( int statusCode, string message )
        {
            this.StatusCode = statusCode;
            this.Message = message;
        }
    }
}
