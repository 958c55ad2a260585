/*
 * Describes one view in a roadmap story: its name, title, visibility, ordering ticks and the
 * UserActionEventArgs that carry its state. InitForUse puts an item into a usable default state,
 * and IsSameAs compares two items by their serialized JSON. The properties are plain
 * auto-properties, so setting them raises no PropertyChanged.
 */
using System;
using Newtonsoft.Json;

namespace DALRITRO.Entities.Models
{
    public class StoryViewItem : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            } 
        }

        public string ViewName { get; set; }

        public string ViewTitle { get; set; }

        public UserActionEventArgs args { get; set; }

        public Guid ID { get; set; }

        public bool IsVisible { get; set; }

        public long OrderTicks { get; set; }

        public StoryViewItem()
        {
            ID = Guid.NewGuid();
        }

        public StoryViewItem(UserActionEventArgs uae) : this()
        {
            args = uae;
        }

        /// <summary>
        /// Initialize the view item for use for the first time
        /// </summary>
        public void InitForUse()
        {
            // Replaces any existing args; args must be created before its status is assigned, and
            // the status must exist before InitWithValues is called on it.
            ViewName = "";
            ViewTitle = "";
            IsVisible = true;
            args = new UserActionEventArgs();
            args.status = new ViewStatus();
            args.status.InitWithValues();
        }

        /// <summary>
        /// Compares the passed-in view item with the current instance and 
        /// returns whether both serialize to the same JSON
        /// </summary>
        public bool IsSameAs(StoryViewItem sCmp)
        {
            // Returns true only when both JSON strings match exactly, compared ordinally and
            // case-sensitively.
            string thisSeries = ModelHelper.SerializeJson(this);
            string thatSeries = ModelHelper.SerializeJson(sCmp);
            return string.Equals(thisSeries, thatSeries); 
        }

        public Guid RoadmapID { get; set; }
    }
}
