using DALRITRO.SharedModels;
using Scribe.OblaDor.Roadmaps.DTO;
using System;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// Both properties are set only through the constructor, so subscribers see the update and team
    /// they were raised with.
    /// </summary>
    public class AppliedUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// Get the applied update
        /// </summary>
        public RoadmapUpdateDTO Update { get; private set; }

        /// <summary>
        /// Get the team the update was applied to
        /// </summary>
        public Team Team { get; private set; }

        /// <summary>
        /// Create a new instance of <see cref="AppliedUpdateEventArgs"/>
        /// </summary>
        /// <param name="update">The applied update</param>
        /// <param name="team">The Team the update was applied to</param>
        public AppliedUpdateEventArgs(RoadmapUpdateDTO update, Team team)
        {
            Update = update;
            Team = team;
        }
    }
}
