using System;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// One element's value for one attribute: a number, a text, a date or a label.
    /// </summary>
    public class AttributeValue
    {
        public Guid AttributeID { get; set; }
        public Guid ElementID { get; set; }
        public double? Value { get; set; }
        public string TextValue { get; set; }
        public DateTime? DateValue { get; set; }
        public Guid? LabelID { get; set; }
    }
}
