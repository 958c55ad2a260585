/*
 * Two plain data holders that tie a roadmap ID and a username to connection IDs: one records
 * whether that user is broadcasting, the other whether the user is following another username.
 */
using System;

namespace DALRITRO.Entities.Models
{
    public class BroadcastingStatus
    {
        public bool IsBroadcasting { get; set; }
        public Guid RoadmapID { get; set; }
        public string Username { get; set; }
		public string ConnectionId { get; set; }
        public string FollowingConnectionId { get; set; }
	}

    public class BroadcastingFollowStatus
    {
        public bool IsFollowing { get; set; }
        public Guid RoadmapID { get; set; }
        public string Username { get; set; }
        public string FollowingUsername { get; set; }
        /// <summary>
        /// This pairs with FollowingUsername to identify whose connection is being followed, while
        /// ConnectionId belongs to the follower.
        /// </summary>
        public string FollowingConnectionId { get; set; }
        public string ConnectionId { get; set; }
    }
}
