using System;

namespace DALRITRO.Entities.Models
{
    /// <summary>An entry of a roadmap's activity feed.</summary>
    public class Activity
    {
        public Guid RoadmapID { get; set; }
        public string RoadmapName { get; set; }
        public User User { get; set; }
        public string Text { get; set; }
        public string TeamID { get; set; }
        public bool IsPublic { get; set; }

        /// <summary>
        /// All six properties are taken from the arguments as given; nothing is checked.
        /// </summary>
        public static Activity CreateRoadmapUserShareUpdated(Guid roadmapId, string roadmapName, User updator, string text, string teamId, bool isPublic)
        {
            return new Activity { RoadmapID = roadmapId, RoadmapName = roadmapName, User = updator, Text = text, TeamID = teamId, IsPublic = isPublic };
        }
    }
}
