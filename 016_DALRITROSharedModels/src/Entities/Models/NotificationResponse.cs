/*
 * Data-contract result of a notification that pairs its type with a string result; both members
 * are serialized.
 */
using System.Runtime.Serialization;

namespace DALRITRO.SharedModels.Entities.Models
{
    [DataContract]
    public class NotificationResponse
    {
        [DataMember]
        public NotificationRequestType NotificationType { get; set; }

        [DataMember]
        public string Result { get; set; }
    }
}
