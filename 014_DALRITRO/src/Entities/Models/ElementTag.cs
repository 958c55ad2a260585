using System;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// Same fields as RelationshipTag, but kept as a separate type.
    /// </summary>
    public class ElementTag
    {
        public Guid ID { get; set; }
        public Guid RoadmapID { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
        public string Group { get; set; }
    }
}
