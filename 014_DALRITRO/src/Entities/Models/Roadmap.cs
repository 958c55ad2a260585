/*
 * Holds the serializable results that search, messaging and offline storage pass around, plus the
 * roadmap model those results and the value calculations read. The small data-contract types store
 * story, item, comment and resource matches together with the story they belong to. Roadmap owns
 * its elements, categories and relationships and derives the active-only views, maximum vote
 * counts and relationship counts that viewers use for ranges and buckets.
 */
namespace DALRITRO.Entities.Models
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// The DataMember properties are serialized under their own names, so renaming one changes the
    /// data exchanged.
    /// </summary>
    [DataContract]
    public class RelevantStory
    {
        [DataMember]
        public Roadmap Story { get; set; }

        [DataMember]
        public int Relevance { get; set; }

        /// <summary>
        /// The relevance value is stored as given, without checks.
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

        /// <summary>
        /// Stores the lists as passed, so null arguments stay null.
        /// </summary>
        public SearchResults(string result, List<RoadmapLite> s, List<RelevantItem> i, List<RelevantComment> c, List<RelevantResource> r)
        {
            Result = result;
            Stories = s;
            Items = i;
            CommentList = c;
            ResourceList = r;
        }

        /// <summary>
        /// Starts with empty lists and an empty result, so consumers can iterate every list without
        /// null checks.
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

        /// <summary>
        /// The lowercase member names are also the serialized names.
        /// </summary>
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

        /// <summary>
        /// Reads Owner.Username, so the roadmap must have an owner; ItemCount counts every element,
        /// deleted ones included, and DateSaved is the local time of the call.
        /// </summary>
        public OfflineStory(Roadmap rm)
        {
            ID = rm.ID;
            Name = rm.Name;
            ImageID = rm.ImageID;
            Owner = rm.Owner.Username;
            TeamID = rm.TeamID;
            DateSaved = DateTime.Now;
            ItemCount = rm.Elements.Count;
        }
        /// <summary>
        /// used by offline route page that gets a list of offline stories for the current client
        /// </summary>
        public RoadmapLite RoadmapLite
        {
            get
            {
                // Builds a new RoadmapLite on each read and puts the owner's username into
                // OwnerFullName.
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
    /// AutoDual generates a COM interface from the public members in order, so adding or reordering
    /// them changes what COM clients bind to.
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

namespace DALRITRO.Entities.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A roadmap (story): its elements, categories and relationships, with the queries that the
    /// viewers and the COM wrappers run over them.
    /// </summary>
    public class Roadmap
    {
        /// <summary>
        /// Starts every collection empty so the derived queries below work on a new roadmap without
        /// null checks.
        /// </summary>
        public Roadmap()
        {
            Elements = new Elements();
            Categories = new List<Category>();
            Relationships = new Relationships();
        }

        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public Guid ImageID { get; set; }
        public PublishAction PublishAction { get; set; }
        public ShareAction ShareAction { get; set; }
        public string TeamID { get; set; }
        public User Owner { get; set; }
        public DateTime CreatedAt { get; set; }
        public int ElementCount { get; set; }
        public bool IsFeatured { get; set; }
        public int ViewCount { get; set; }
        public bool IsTemplateRoadmap { get; set; }
        public bool CanShare { get; set; }
        public bool CanMakePublic { get; set; }
        public Guid? PackID { get; set; }
        public string Groups { get; set; }
        public bool IsEnterpriseTemplate { get; set; }
        public bool IsDeleted { get; set; }
        public Guid? ArchiveSourceId { get; set; }
        public bool IsDataPool { get; set; }

        /// <summary>The first year of the timeline; month offsets count from January of it.</summary>
        public int StartYear { get; set; }

        /// <summary>The timeline's length in years.</summary>
        public int Horizon { get; set; }

        public Elements Elements { get; set; }
        public List<Category> Categories { get; set; }
        public Relationships Relationships { get; set; }

        /// <summary>Published the same way as RoadmapLite.IsPublic.</summary>
        public bool IsPublic { get { return PublishAction == PublishAction.pub || PublishAction == PublishAction.publicnotpub; } }

        /// <summary>Every element of the roadmap, deleted ones included.</summary>
        public IEnumerable<Element> AllElements { get { return Elements; } }

        /// <summary>The elements that are not deleted.</summary>
        public IEnumerable<Element> ActiveElements { get { return Elements.Where(e => !e.IsDeleted); } }

        /// <summary>
        /// DefaultIfEmpty gives 0 when no element is active, where Max alone would throw.
        /// </summary>
        public int MaxEventLikeCount { get { return ActiveElements.Select(e => e.LikeVoteCount).DefaultIfEmpty(0).Max(); } }

        public int MaxEventDislikeCount { get { return ActiveElements.Select(e => e.DislikeVoteCount).DefaultIfEmpty(0).Max(); } }

        /// <summary>
        /// Checks the user passed in, not this roadmap's Owner; a null user counts as not premium.
        /// </summary>
        public bool IsRoadmapOwnerPremiumUser(User owner)
        {
            return owner != null && owner.IsPremiumUser;
        }

        /// <summary>
        /// Counts the relationships that join the element to another active element, in either
        /// direction.
        /// </summary>
        public int ActiveRelationshipsOnElement(Element el)
        {
            // Builds the set of active IDs once per call, so a relationship whose other end is
            // deleted is not counted; the element itself need not be active.
            var active = new HashSet<Guid>(ActiveElements.Select(e => e.ID));
            // Element A related to B and to a deleted C counts 1, whichever end of each
            // relationship A is stored on.
            return Relationships.Count(r =>
                (r.Element1ID == el.ID && active.Contains(r.Element2ID)) ||
                (r.Element2ID == el.ID && active.Contains(r.Element1ID)));
        }

        /// <summary>
        /// Removes the subcategory from its category and takes it off every element that used it.
        /// </summary>
        public void DeleteSubCategory(SubCategory subCategory)
        {
            // Removes the subcategory from every category whose ID matches its CategoryID.
            foreach (var category in Categories.Where(c => c.ID == subCategory.CategoryID))
            {
                category.SubCategories.Remove(subCategory);
            }
            // Runs over deleted elements as well, so none of them is left pointing at the removed
            // subcategory.
            foreach (var element in AllElements.Where(e => e.SubCategoryID == subCategory.ID))
            {
                element.SubCategoryID = null;
            }
        }
    }
}
