/*
 * Lists the kinds of notification request as a data contract enum, so that each kind can cross
 * service boundaries by its member name.
 */
namespace DALRITRO.SharedModels.Entities.Models
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Under DataContract, only members tagged EnumMember are part of the contract, so a new value
    /// left untagged cannot be serialized.
    /// </summary>
    [DataContract]
    public enum NotificationRequestType
    {
        /// <summary>
        /// Values are implicit and follow declaration order from zero, so inserting a member in the
        /// middle would renumber every later kind wherever the integer is stored.
        /// </summary>
        [EnumMember]
        RoadmapUpdate,
        [EnumMember]
        Nudge,
        [EnumMember]
        SignOut,
        [EnumMember]
        Online,
        [EnumMember]
        RoadmapShare,
        [EnumMember]
        RoadmapShareActivity,
        [EnumMember]
        RoadmapImplicitTeamShare,
        [EnumMember]
        RoadmapDeleted,
        [EnumMember]
        TeamMetaUpdate,
        [EnumMember]
        TeamMembersUpdated,
        [EnumMember]
        TeamMembersAdded,
        [EnumMember]
        TeamMembersRemoved,
        [EnumMember]
        TeamAddUsersComplete,
        [EnumMember]
        TeamCreationComplete,
        [EnumMember]
        StartedViewingRoadmap,
        [EnumMember]
        FinishedViewingRoadmap,
        [EnumMember]
        TransferBegin,
        [EnumMember]
        TransferComplete,
        [EnumMember]
        TransferFailed,
        [EnumMember]
        SnapshotComplete,
        [EnumMember]
        RoadmapShareComplete,
        [EnumMember]
        BroadcastEvent,
        [EnumMember]
        BroadcastStatus,
        [EnumMember]
        BroadcastFollower,
        [EnumMember]
        NewsFeedItem,
        [EnumMember]
        RoadmapAudit,
        [EnumMember]
        UpdateAvailable,
        [EnumMember]
        LargeUpdateAvailable,
        [EnumMember]
        ForceDisconnect,
        [EnumMember]
        PaymentSucceeded,
        [EnumMember]
        PaymentFailed,
        [EnumMember]
        ExternalUpdate,
        [EnumMember]
        RestoreComplete,
        [EnumMember]
        ItemMovedOut,
        [EnumMember]
        ItemMovedIn,
        [EnumMember]
        FinishedZippingRoadmap,
        [EnumMember]
        ActiveOn,
        /// <summary>
        /// This is the last implicit value, 37; new kinds belong after it so that earlier numbers
        /// stay fixed.
        /// </summary>
        [EnumMember]
        RoadmapViewerList
    }
}
