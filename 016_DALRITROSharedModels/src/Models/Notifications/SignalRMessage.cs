/*
 * Message sent over SignalR. It holds a notification response, a connection ID, a group name and a
 * UTC creation time in ticks, and all four are data members for serialization.
 */
using System;
using DALRITRO.SharedModels.Entities.Models;
using System.Runtime.Serialization;

namespace DALRITRO.SharedModels.Models.Notifications
{
    /// <summary>
    /// This is the main message that is sent between users in SignalR
    /// </summary>
    [DataContract]
    public class SignalRMessage
    {
        /// <summary>
        /// Chains to the parameterless constructor, so Ticks is stamped before the connection and
        /// message are set; GroupName is left null.
        /// </summary>
        public SignalRMessage(
            string connectionId,
            NotificationResponse message
        ) : this()
        {
            ConnectionId = connectionId;
            Message = message;
        }

        public SignalRMessage()
        {
            // Stores UTC ticks instead of a DateTime, so the creation time serializes as a plain
            // long.
            Ticks = DateTime.UtcNow.Ticks;
        }

        [DataMember]
        public NotificationResponse Message { get; set; }

        [DataMember]
        public long Ticks { get; set; }

        [DataMember]
        public string ConnectionId { get; set; }

        [DataMember]
        public string GroupName { get; set; }
    }
}
