using System;
using System.ComponentModel;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// An attribute that elements carry a value for. Type is one of "LIST", "TEXT", "DATE",
    /// "LOCATION", "WALL", "CUSTOM" or "SYSTEM".
    /// </summary>
    public class ElementAttribute : INotifyPropertyChanged
    {
        public ElementAttribute()
        {
            ID = Guid.NewGuid();
            AttributeRangeLabels = new AttributeRangeLabels(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid ID { get; set; }
        public Guid RoadmapID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public string Prefix { get; set; }
        public string Suffix { get; set; }
        public bool InUse { get; set; }
        public bool SetMinValue { get; set; }
        public double MinValue { get; set; }

        private double maxValue;
        public double MaxValue
        {
            get { return maxValue; }
            set
            {
                if (maxValue != value)
                {
                    maxValue = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MaxValue)));
                }
            }
        }

        public AttributeRangeLabels AttributeRangeLabels { get; set; }

        /// <summary>The labels as the client viewers read them: the same collection.</summary>
        public AttributeRangeLabels AttributeRangeLabelsClient { get { return AttributeRangeLabels; } }
    }
}
