using System;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// A panel shown for an element. Type names the panel's view class.
    /// </summary>
    public class ElementCustomPanel
    {
        public Guid ID { get; set; }
        public Guid RoadmapID { get; set; }
        public string Title { get; set; }
        public bool IsVisible { get; set; }
        public bool IsDerivedPanel { get; set; }
        public string Data { get; set; }
        public string Type { get; set; }
    }
}
