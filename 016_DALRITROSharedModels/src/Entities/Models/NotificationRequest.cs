/*
 * Request that names a notification type and carries a free-form string of extra data.
 */
namespace DALRITRO.SharedModels.Entities.Models
{
    public class NotificationRequest
    {
        public NotificationRequestType NotificationType { get; set; }
        public string ExtraData { get; set; }
    }
}
