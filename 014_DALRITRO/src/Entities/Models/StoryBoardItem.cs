using System;
using System.Linq;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// An item in a storyboard sequence represents an ID of an DALRITRO element, and the 
    /// current display of that item
    /// </summary>
    public class StoryBoardItem : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Title raises no PropertyChanged, unlike Comment and Duration, so a bound view does not
        /// see changes to it.
        /// </summary>
        public string Title { get; set; }

        private string comment;
        public string Comment
        {
            get { return comment; }
            set
            {
                // This uses an ordinal string comparison, so a change in letter case still counts
                // as a change and notifies.
                if (comment != value)
                {
                    comment = value;
                    OnPropertyChanged("Comment");
                }
            }
        }

        /// <summary>
        /// The default display time is four seconds (0 h, 0 m, 4 s).
        /// </summary>
        private TimeSpan duration = new TimeSpan(0, 0, 4);
        public TimeSpan Duration
        {
            get { return duration; }
            set
            {
                // This notifies on every set, even when the value is unchanged.
                duration = value;
                OnPropertyChanged("Duration");
            }
        }

        public Guid ID { get; set; }

        public UserActionEventArgs args { get; set; }

        public StoryBoardItem()
        {
            ID = Guid.NewGuid();
        }

        public StoryBoardItem(UserActionEventArgs uae) : this()
        {
            args = uae;
        }

        
        /// <summary>
        /// represents the 1-based ordinal number of this instance in its sequence
        /// 
        /// This value is NOT serialized; it is based on an index from Storyboard.Sequence
        /// </summary>
        private int number;
        /// <summary>
        /// This is derived from the item's position and is not persisted. It goes stale after an
        /// insert, remove or move until RenumberStoryboardItemNumbers runs.
        /// </summary>
        [JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public int Number
        {
            get { return number; }
            set
            {
                number = value;
                OnPropertyChanged("Number");
            }
        }

        /// <summary>
        /// This value is NOT serialized
        /// </summary>
        private bool isCurrent;
        /// <summary>
        /// This is transient display state for the item currently shown. It is always false after
        /// deserialization.
        /// </summary>
        [JsonIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public bool IsCurrent
        {
            get { return isCurrent; }
            set
            {
                isCurrent = value;
                OnPropertyChanged("IsCurrent");
            }
        }
    }
}
