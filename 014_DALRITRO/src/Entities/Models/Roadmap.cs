namespace DALRITRO.Entities.Models
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    [DataContract]
    public class RelevantStory
    {
        [DataMember]
        public Roadmap Story { get; set; }

        [DataMember]
        public int Relevance { get; set; }

        /// <summary>
        /// These constructors exist for building results in code; DataContract deserialization does
        /// not call them.
        /// </summary>
        public RelevantStory(Roadmap r, int relevance)
        {
            Story = r;
            Relevance = relevance;
        }
    }

    [DataContract]
    public class RelevantItem
    {
        [DataMember]
        public Element Item { get; set; }

        [DataMember]
        public RoadmapLite Story { get; set; }

        public RelevantItem(Element e, RoadmapLite s)
        {
            Item = e;
            Story = s;
        }
    }

    [DataContract]
    public class RelevantComment
    {
        [DataMember]
        public Comment Com { get; set; }

        [DataMember]
        public RoadmapLite Story { get; set; }

        [DataMember]
        public Guid ItemImage { get; set; }

        public RelevantComment(Comment c, RoadmapLite s, Guid i)
        {
            Com = c;
            Story = s;
            ItemImage = i;
        }
    }

    [DataContract]
    public class RelevantResource
    {
        [DataMember]
        public Resource Res { get; set; }

        [DataMember]
        public RoadmapLite Story { get; set; }

        [DataMember]
        public string ItemName { get; set; }

        [DataMember]
        public Guid ItemImage { get; set; }

        public RelevantResource(Resource r, RoadmapLite story, string item, Guid image)
        {
            Res = r;
            Story = story;
            ItemName = item;
            ItemImage = image;
        }
    }

    [DataContract]
    public class SearchResults
    {
        [DataMember]
        public string Result { get; set; }

        [DataMember]
        public List<RoadmapLite> Stories { get; set; }

        [DataMember]
        public List<RelevantItem> Items { get; set; }

        [DataMember]
        public List<RelevantComment> CommentList { get; set; }

        [DataMember]
        public List<RelevantResource> ResourceList { get; set; }

        public SearchResults(string result, List<RoadmapLite> s, List<RelevantItem> i, List<RelevantComment> c, List<RelevantResource> r)
        {
            Result = result;
            Stories = s;
            Items = i;
            CommentList = c;
            ResourceList = r;
        }

        /// <summary>
        /// Every list starts empty rather than null, so a result with no matches can be walked
        /// without null checks.
        /// </summary>
        public SearchResults()
        {
            Result = string.Empty;
            Stories = new List<RoadmapLite>();
            Items = new List<RelevantItem>();
            CommentList = new List<RelevantComment>();
            ResourceList = new List<RelevantResource>();
        }
    }

    [DataContract]
    public class InstantMessage
    {
        [DataMember]
        public string UserSent { get; set; }

        [DataMember]
        public string UserReceived { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public DateTime MessageSentDate { get; set; }

        [DataMember]
        public int context { get; set;}

        [DataMember]
        public string contextUri { get; set; }

        [DataMember]
        public Guid? roadmapID { get; set; }

        [DataMember]
        public Guid? imageID { get; set; }

        public InstantMessage()
        {
        }
    }

    [DataContract]
    public class OfflineStory
    {
        [DataMember]
        public Guid ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid ImageID { get; set; }

        [DataMember]
        public string Owner { get; set; }

        [DataMember]
        public string TeamID { get; set; }

        [DataMember]
        public DateTime DateSaved { get; set; }

        [DataMember]
        public int ItemCount { get; set; }

        public OfflineStory()
        {

        }

        public OfflineStory(Roadmap rm)
        {
            ID = rm.ID;
            Name = rm.Name;
            ImageID = rm.ImageID;
            // Requires the roadmap to have an owner loaded, and stores the username only.
            Owner = rm.Owner.Username;
            TeamID = rm.TeamID;
            // Local time of the save, not UTC.
            DateSaved = DateTime.Now;
            // Counts all elements, not only active ones.
            ItemCount = rm.Elements.Count;
        }
        /// <summary>
        /// used by offline route page that gets a list of offline stories for the current client
        /// </summary>
        public RoadmapLite RoadmapLite
        {
            get
            {
                return new RoadmapLite()
                {
                    ID = this.ID,
                    Name = this.Name,
                    ImageID = this.ImageID,
                    OwnerFullName = this.Owner,
                    TeamID = this.TeamID
                };
            }
        }
    }

    /// <summary>
    /// AutoDual exposes this class to COM through a generated dual interface. Adding, removing or
    /// reordering members changes that interface layout.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class DeletedStory
    {
        public string Name { get; set; }

        public Guid ID { get; set; }

        public string Description { get; set; }

        public Guid ImageID { get; set; }

        public DateTime DeletedAt { get; set; }

        public string OwnerFullName { get; set; }

        public DeletedStory()
        {

        }
    }
}
