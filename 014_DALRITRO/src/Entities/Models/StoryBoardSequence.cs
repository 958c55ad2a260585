/*
 * Models a named storyboard for a roadmap: an ordered, observable list of StoryBoardItem objects
 * plus owner and display data. Name, Description, IsDefault and Sequence raise PropertyChanged
 * only when the value changes. Item numbers are not stored, so callers change the order of
 * Sequence and then call RenumberStoryboardItemNumbers to give each item its 1-based position.
 * IsSameAs compares two sequences by their serialized JSON.
 */
using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace DALRITRO.Entities.Models
{
    public class StoryBoardSequence : System.ComponentModel.INotifyPropertyChanged
    {

        /// <summary>
        /// A sequence built without a name is named "Default story"; every constructor call also
        /// assigns a fresh Guid as ID.
        /// </summary>
        public StoryBoardSequence() : 
            this("Default story")
        {
         
        }

        public StoryBoardSequence(string name)
        {
            Name = name;
            ID = Guid.NewGuid();
        }

        public Guid ID { get; set; }

        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        private string description;
        public string Description
        {
            get { return description; }
            set
            {
                if (description != value)
                {
                    description = value;
                    OnPropertyChanged("Description"); 
                }
            }
        }

        private bool isDefault;
        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                if (isDefault != value)
                {
                    isDefault = value;
                    OnPropertyChanged("IsDefault");
                }
            }
        }

        public string Owner { get; set; }

        #region Not in database, used for display

        public string OwnerFullName { get; set; }

        public string OwnerImageUrl
        {
            get
            {
                // An owner that is null or empty gives an empty string rather than a bare query
                // suffix.
                if (string.IsNullOrEmpty(Owner))
                {
                    return "";
                }

                return Owner + "?t=u&lu=0";
            }
        }        

        #endregion

        /// <summary>
        /// Not serialized because it is a helper member and not a 
        /// server property
        /// </summary>
        [JsonIgnore]
        [IgnoreDataMember]
        public bool IgnoreSequenceChange { get; set; }

        private ObservableCollection<StoryBoardItem> sequence;
        public ObservableCollection<StoryBoardItem> Sequence
        {
            get
            {
                if (sequence == null)
                {
                    // Created on first read, so the getter never returns null and callers can add
                    // items without assigning Sequence first.
                    sequence = new ObservableCollection<StoryBoardItem>(); 
                }

                return sequence; 
            }
            set
            {
                // Compares references: assigning a different collection raises PropertyChanged
                // even with the same items, while adding or removing items inside the collection
                // raises nothing here.
                if (sequence != value)
                {
                    sequence = value;
                    OnPropertyChanged("Sequence"); 
                }
            }
        }

        public bool HasStoryboardEditPermissions(string username)
        {
            // Only the owner may edit; the check is an exact, case-sensitive string comparison.
            return Owner == username;
        }

        /// <summary>
        /// Compares the passed-in storyboard with the current instance and 
        /// returns whether both serialize to the same JSON
        /// </summary>
        public bool IsSameAs(StoryBoardSequence eCmp)
        {
            // Equality rests entirely on what ModelHelper.SerializeJson writes, so any member left
            // out of that output does not affect the result.
            string thisSeries = ModelHelper.SerializeJson(this);
            string thatSeries = ModelHelper.SerializeJson(eCmp);
            return string.Equals(thisSeries, thatSeries);
        }

        public Guid RoadmapID { get; set; }





        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }


        /// <summary>
        /// Renumbers the items 1-based in sequence order
        /// </summary>
        public void RenumberStoryboardItemNumbers()
        {
            // Example: for three items in list order, Number becomes 1, 2 and 3; each assignment
            // raises PropertyChanged on the item even when its number is unchanged.
            for (int i = 0; i < Sequence.Count; i++)
            {
                this.Sequence[i].Number = i + 1;
            }
        }
    }
}
