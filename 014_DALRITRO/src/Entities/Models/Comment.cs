/////////////////////////////////////////////////////////////////////////
/// Comment represents the model for chatter/forum style comment posting
/// 
/// These comments will be needed for roadmaps, elements, and directory
/// and possibly anywhere else we would like them to be.
/// 
/// The "ElementID" is to be used instead of some other kind of ID to 
/// accomodate any level of component comment functionality, so that
/// comments can be scoped to elements as well as roadmaps.  This way we
/// can bind old comments to new elements without requiring an update or
/// some other such interdimensional mumbo jumbo
/////////////////////////////////////////////////////////////////////////


using Newtonsoft.Json;
using Newtonsoft.Json.Converters; 
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace DALRITRO.Entities.Models
{
    public class Comment : INotifyPropertyChanged
    {
        /// <summary>
        /// Member names are lowercase as declared. Renaming them changes their text wherever the
        /// enum is written out by name.
        /// </summary>
        public enum CommentType
        {
            roadmap,
            element,
            directory
        }

        public Comment()
        {
            ID = Guid.NewGuid();
        }

        public Guid ID { get; set; }

        /// <summary>
        /// This flag is local state only and is not serialized, so a deserialized comment always
        /// reads false.
        /// </summary>
        [JsonIgnore]
        [IgnoreDataMember]
        public bool IsNew {get; set;}

        private string text;
        public string Text
        {
            get { return text; }
            set 
            {
                // An unchanged value returns early, so no redundant notification fires.
                if (text == value) return;
                text = value;
                this.OnPropertyChanged("Text");
            }
        }

        public DateTime Created { get; set; }

        public bool CanDelete
        {
            get
            {
                // Both this comment's User and User.Current must be set. Usernames are compared
                // ordinally and case-sensitively.
                return this.User.Username == Models.User.Current.Username;
            }
        }

        public UserLite User { get; set; }

        public Guid RoadmapID { get; set; }

        public Guid ElementID { get; set; }

        public CommentType Type { get; set; }

        public string DateCreated
        {
            get
            {
                // A Created value of Unspecified kind is treated as UTC by ToLocalTime. The output
                // follows the current culture's long date and time formats.
                return String.Format("{0} at {1}", Created.ToLocalTime().ToLongDateString(), Created.ToLocalTime().ToLongTimeString());
            }
        }

        public long DateTicks
        {
            get
            {
                // These are raw ticks with no conversion to local time, usable as a sort key. An
                // unset Created is DateTime.MinValue, which gives 0.
                return Created.Ticks;
            }
        }


        public bool IsEmailComment { get; set; }

        public string RoadmapName { get; set; }

        public string ElementName { get; set; }

        public bool SendNotificationEmail { get; set; }

        public string[] MentionedUserNames { get; set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
