/*
 * Describes one user's connection to a roadmap: its connection id and view id, the last update,
 * when the user joined, and the user's name. It also records whether the connection broadcasts or
 * follows another connection, plus a mode and an object id and type.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
namespace DALRITRO.Entities.Models
{
    public class UserConnection
    {
        public string ConnectionId { get; set; }   
        public Guid RoadmapId { get; set; }
        public DateTime LastUpdate { get; set; }
        public string UserName { get; set; }
        public bool IsBroadcasting { get; set; }   
        public string FollowingConnectionId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime? JoinedRoadmap { get; set; }
        /// <summary>
        /// UserAgent is left out of both Newtonsoft.Json and data contract serialization, so
        /// serialized copies made by either never carry it.
        /// </summary>
        [JsonIgnore()]
        [IgnoreDataMember()]
        public string UserAgent { get; set; }
        public Guid ViewId { get; set; }

        public string UserMode { get; set; }

        public string ObjectId { get; set; }
        public string ObjectType { get; set; }
    }
}
