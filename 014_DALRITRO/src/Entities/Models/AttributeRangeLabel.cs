using System;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// One label of an attribute's range: its text and colour, the value it reaches up to, and the
    /// Start/End bounds that the COM wrappers search.
    /// </summary>
    public class AttributeRangeLabel
    {
        public Guid ID { get; set; }
        public string Label { get; set; }
        public byte[] Color { get; set; }
        public double Start { get; set; }
        public double End { get; set; }
        public double Value { get; set; }
        public AttributeRangeLabels Parent { get; set; }
    }
}
