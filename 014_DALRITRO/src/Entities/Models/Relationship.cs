using System;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// A link between two elements of a roadmap.
    /// </summary>
    public class Relationship
    {
        public enum RelationshipDirection
        {
        }

        public Guid Element1ID { get; set; }
        public Guid Element2ID { get; set; }
    }
}
