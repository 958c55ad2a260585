using System;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// Refers to its roadmap and category by ID only; no objects are held.
    /// </summary>
    public class SubCategory
    {
        public Guid ID { get; set; }
        public Guid RoadmapID { get; set; }
        public Guid CategoryID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int OrderPosition { get; set; }
    }
}
