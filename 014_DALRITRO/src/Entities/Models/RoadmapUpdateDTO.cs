/*
 * Holds one batch of changes to a roadmap, with separate added, updated and deleted collections
 * for each kind of content, plus who made the batch, when, and from which device. The
 * parameterless constructor gives each collection property an empty instance, so callers can
 * append to them straight away. RequiresSave and IsLarge then read those collections to decide
 * whether the batch carries any change and whether it passes fixed size thresholds, and
 * GetSaveSummary turns a few counts into a short text. A small team payload type follows, then a
 * relationship collection that silently refuses a second relationship between the same two
 * elements, whichever way round they are given.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// Most collection properties are mutable and replaceable through their setters, so every
    /// method below relies on callers not setting them to null after construction, except where a
    /// null check is written out.
    /// </summary>
    public class RoadmapUpdateDTO
    {
        /// <summary>
        /// Backing field for ID. The constructor fills it with Guid.NewGuid(), so each new instance
        /// gets its own identifier unless a caller or deserializer later overwrites it through the
        /// setter.
        /// </summary>
        private Guid id;

        public Guid ID
        {
            get { return id; }
            set { id = value; }
        }

        public Guid RoadmapID { get; set; }
        public User UpdateCreator { get; set; }

        public bool IsUpdateCreatorTeamAdmin { get; set; }

        public DateTime CreatedAt { get; set; }

        public string DeviceName { get; set; }

        public bool FromRestore { get; set; }

        public bool IsEncoded { get; set; }

        /// <summary>
        /// Returns true as soon as any one of six collections passes its limit, checking in order:
        /// added, deleted and updated elements against 100, then added, deleted and updated
        /// attribute values against 1000. The comparisons are strictly greater, so exactly 100
        /// added elements is not large while 101 is. Relationships, resources, panels and every
        /// other collection are not weighed here at all.
        /// </summary>
        public bool IsLarge()
        {
            if (this.AddedElements.Count > 100)
                return true;
            if (this.DeletedElements.Count > 100)
                return true;
            if (this.UpdatedElements.Count > 100)
                return true;
            // Attribute values get a limit ten times that of elements, so 500 added attribute
            // values with no other changes still returns false here.
            if (this.AddedAttributeValues.Count > 1000)
                return true;
            if (this.DeletedAttributeValues.Count > 1000)
                return true;
            if (this.UpdatedAttributeValues.Count > 1000)
                return true;
            return false;
        }

        /// <summary>
        /// Sets a fresh ID, an explicit IsEncoded of false, a UTC creation time and an empty
        /// instance for each collection property. RoadmapID, UpdateCreator, DeviceName, Version and
        /// UpdatedRoadmap are left at their defaults, so RequiresSave is false on a new instance.
        /// </summary>
        public RoadmapUpdateDTO()
        {
            this.ID = Guid.NewGuid();
            this.IsEncoded = false;
           
            // Empty collections rather than null matter here: RequiresSave calls Any() on most of
            // these without a null check, and IsLarge and GetSaveSummary read Count directly.
            this.AddedComments = new Comments();
            this.DeletedComments = new Comments();
            this.AddedElements = new Elements();
            this.DeletedElements = new Elements();
            this.UpdatedElements = new Elements();
            this.AddedAttributes = new List<ElementAttribute>();
            this.DeletedAttributes = new List<ElementAttribute>();
            this.UpdatedAttributes = new List<ElementAttribute>();
            this.AddedCalculatedValues = new List<ElementCalculatedValue>();
            this.DeletedCalculatedValues = new List<ElementCalculatedValue>();
            this.UpdatedCalculatedValues = new List<ElementCalculatedValue>();
            this.AddedRelationshipAttributes = new List<RelationshipAttribute>();
            this.DeletedRelationshipAttributes = new List<RelationshipAttribute>();
            this.UpdatedRelationshipAttributes = new List<RelationshipAttribute>();
            this.AddedRelationshipCalculatedValues = new List<RelationshipCalculatedValue>();
            this.UpdatedRelationshipCalculatedValues = new List<RelationshipCalculatedValue>();
            this.DeletedRelationshipCalculatedValues = new List<RelationshipCalculatedValue>();
            // Both relationship sets use the Relationships type below, so each of them holds at
            // most one relationship per pair of elements, regardless of the order the two elements
            // are given in.
            this.AddedRelationships = new Relationships();
            this.DeletedRelationships = new Relationships();
            
            this.UpdatedCategories = new List<Category>();
            this.AddedCategories = new List<Category>();
            this.DeletedCategories = new List<Category>();
            
            this.AddedSubCategories = new List<SubCategory>();
            this.DeletedSubCategories = new List<SubCategory>();
            this.UpdatedSubCategories = new List<SubCategory>();
            
            this.AddedTags = new List<ElementTag>();
            this.UpdatedTags = new List<ElementTag>();
            this.DeletedTags = new List<ElementTag>();
            
            this.AddedResourceTags = new List<ResourceTag>();
            this.UpdatedResourceTags = new List<ResourceTag>();
            this.DeletedResourceTags = new List<ResourceTag>();

            this.AddedRelationshipTags = new List<RelationshipTag>();
            this.UpdatedRelationshipTags = new List<RelationshipTag>();
            this.DeletedRelationshipTags = new List<RelationshipTag>();
            
            this.AddedResources = new List<Resource>();
            this.DeletedResources = new List<Resource>();
            this.UpdatedResources = new List<Resource>();

            this.AddedSharedUsers = new List<RoadmapSharedRole>();

            this.AddedVotes = new Votes();
            this.DeletedVotes = new Votes();
           
            this.Activities = new List<Activity>();

            this.AddedRoadmapPanels = new Panels<RoadmapCustomPanel>();
            this.DeletedRoadmapPanels = new Panels<RoadmapCustomPanel>();
            // Element panel additions and updates use CustomElementPanels while deletions use
            // Panels<ElementCustomPanel>; roadmap panels use Panels<RoadmapCustomPanel> for all
            // three.
            this.UpdatedElementPanels = new CustomElementPanels();
            this.AddedElementPanels = new CustomElementPanels();
            this.DeletedElementPanels = new Panels<ElementCustomPanel>();
            this.UpdatedRoadmapPanels = new Panels<RoadmapCustomPanel>();

            this.AddedViews = new ObservableCollection<StoryViewItem>();
            this.UpdatedViews = new ObservableCollection<StoryViewItem>();
            this.DeletedViews = new ObservableCollection<StoryViewItem>();

            // Four storyboard collections exist, a combined added-or-updated one next to separate
            // added, updated and deleted ones, and RequiresSave treats an entry in any of the four
            // as a change.
            this.AddedOrUpdatedStoryboards = new StoryBoardSequences();
            this.AddedStoryboards = new StoryBoardSequences();
            this.UpdatedStoryboards = new StoryBoardSequences();
            this.DeletedStoryboards = new StoryBoardSequences();

            this.AddedAttributeValues = new List<AttributeValue>();
            this.UpdatedAttributeValues = new List<AttributeValue>();
            this.DeletedAttributeValues = new List<AttributeValue>();

            this.AddedRelationshipAttributeValues = new List<RelationshipAttributeValue>();
            this.UpdatedRelationshipAttributeValues = new List<RelationshipAttributeValue>();
            this.DeletedRelationshipAttributeValues = new List<RelationshipAttributeValue>();

            this.ExternallyAffectedRoadmapsByTemplate = new List<Guid>();
            this.ExternallyAffectedRoadmapsByItem = new List<Guid>();
            this.AddedTagAllocations = new List<ElementTagAllocation>();
            this.DeletedTagAllocations = new List<ElementTagAllocation>();

            // DateTime.UtcNow gives a UTC timestamp with Kind set to Utc, so comparisons against
            // local times need converting first.
            this.CreatedAt = DateTime.UtcNow;
            this.AddedParameters = new List<StoryParameter>();
            this.UpdatedParameters = new List<StoryParameter>();
            this.DeletedParameters = new List<StoryParameter>();

            this.AddedParameterValues = new List<StoryParameterValue>();
            this.UpdatedParameterValues = new List<StoryParameterValue>();
            this.DeletedParameterValues = new List<StoryParameterValue>();

            this.AddedAnnotations = new List<Annotation>();
            this.UpdatedAnnotations = new List<Annotation>();
            this.DeletedAnnotations = new List<Annotation>();
            this.AddedExcludedCategories = new List<ExcludedCategory>();
            this.DeletedExcludedCategories = new List<ExcludedCategory>();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the ID, timestamp and empty collections are
        /// in place before RoadmapID is assigned.
        /// </summary>
        public RoadmapUpdateDTO(Guid roadmapID)
            : this()
        {
           this.RoadmapID = roadmapID;
        }

        /// <summary>
        /// Neither this list nor the next one is read by RequiresSave, IsLarge or GetSaveSummary.
        /// </summary>
        [DataMember]
        public List<Guid> ExternallyAffectedRoadmapsByTemplate { get; set; }

        [DataMember]
        public List<Guid> ExternallyAffectedRoadmapsByItem { get; set; }

        [DataMember]
        public CustomElementPanels AddedElementPanels { get; set; }
        [DataMember]
        public Panels<ElementCustomPanel> DeletedElementPanels { get; set; }
        [DataMember]
        public CustomElementPanels UpdatedElementPanels { get; set; }

        [DataMember]
        public Panels<RoadmapCustomPanel> AddedRoadmapPanels { get; set; }
        [DataMember]
        public Panels<RoadmapCustomPanel> DeletedRoadmapPanels { get; set; }
        [DataMember]
        public Panels<RoadmapCustomPanel> UpdatedRoadmapPanels { get; set; }

        [DataMember]
        public StoryBoardSequences AddedOrUpdatedStoryboards { get; set; }
        [DataMember]
        public StoryBoardSequences AddedStoryboards { get; set; }
        [DataMember]
        public StoryBoardSequences UpdatedStoryboards { get; set; }
        [DataMember]
        public StoryBoardSequences DeletedStoryboards { get; set; }

        [DataMember]
        public ObservableCollection<StoryViewItem> AddedViews { get; set; }
        [DataMember]
        public ObservableCollection<StoryViewItem> UpdatedViews { get; set; }
        [DataMember]
        public ObservableCollection<StoryViewItem> DeletedViews { get; set; }

        [DataMember]
        public List<AttributeValue> AddedAttributeValues { get; set; }
        [DataMember]
        public List<AttributeValue> UpdatedAttributeValues { get; set; }
        [DataMember]
        public List<AttributeValue> DeletedAttributeValues { get; set; }

        [DataMember]
        public List<RelationshipAttributeValue> AddedRelationshipAttributeValues { get; set; }
        [DataMember]
        public List<RelationshipAttributeValue> UpdatedRelationshipAttributeValues { get; set; }
        [DataMember]
        public List<RelationshipAttributeValue> DeletedRelationshipAttributeValues { get; set; }

        [DataMember]
        public List<ElementCalculatedValue> AddedCalculatedValues { get; set; }
        [DataMember]
        public List<ElementCalculatedValue> DeletedCalculatedValues { get; set; }
        [DataMember]
        public List<ElementCalculatedValue> UpdatedCalculatedValues { get; set; }

        [DataMember]
        public List<StoryParameterValue> AddedParameterValues { get; set; }
        [DataMember]
        public List<StoryParameterValue> DeletedParameterValues { get; set; }
        [DataMember]
        public List<StoryParameterValue> UpdatedParameterValues { get; set; }

        /// <summary>
        /// The only change member the constructor leaves null. RequiresSave treats any non-null
        /// value as a change in its own right, even when every collection is empty.
        /// </summary>
        [DataMember]
        public Roadmap UpdatedRoadmap { get; set; }

        [DataMember]
        public Comments AddedComments { get; set; }
        [DataMember]
        public Comments DeletedComments { get; set; }
        [DataMember]
        public Elements AddedElements { get; set; }
        [DataMember]
        public Elements DeletedElements { get; set; }
        [DataMember]
        public Elements UpdatedElements { get; set; }
        [DataMember]
        public Relationships AddedRelationships { get; set; }
        [DataMember]
        public Relationships DeletedRelationships { get; set; }
        [DataMember]
        public List<ElementAttribute> AddedAttributes { get; set; }
        [DataMember]
        public List<ElementAttribute> DeletedAttributes { get; set; }
        [DataMember]
        public List<ElementAttribute> UpdatedAttributes { get; set; }
        [DataMember]
        public List<StoryParameter> AddedParameters { get; set; }
        [DataMember]
        public List<StoryParameter> DeletedParameters { get; set; }
        [DataMember]
        public List<StoryParameter> UpdatedParameters { get; set; }
        [DataMember]
        public List<RelationshipAttribute> AddedRelationshipAttributes { get; set; }
        [DataMember]
        public List<RelationshipAttribute> DeletedRelationshipAttributes { get; set; }
        [DataMember]
        public List<RelationshipAttribute> UpdatedRelationshipAttributes { get; set; }
        [DataMember]
        public List<RelationshipCalculatedValue> AddedRelationshipCalculatedValues { get; set; }
        [DataMember]
        public List<RelationshipCalculatedValue> DeletedRelationshipCalculatedValues { get; set; }
        [DataMember]
        public List<RelationshipCalculatedValue> UpdatedRelationshipCalculatedValues { get; set; }
        [DataMember]
        public List<Category> UpdatedCategories { get; set; }
        [DataMember]
        public List<Category> AddedCategories { get; set; }
        [DataMember]
        public List<Category> DeletedCategories { get; set; }
        [DataMember]
        public List<SubCategory> AddedSubCategories { get; set; }
        [DataMember]
        public List<SubCategory> DeletedSubCategories { get; set; }
        [DataMember]
        public List<SubCategory> UpdatedSubCategories { get; set; }
        [DataMember]
        public List<ElementTag> UpdatedTags { get; set; }
        [DataMember]
        public List<ElementTag> AddedTags { get; set; }
        [DataMember]
        public List<ElementTag> DeletedTags { get; set; }
        [DataMember]
        public List<ResourceTag> UpdatedResourceTags { get; set; }
        [DataMember]
        public List<ResourceTag> AddedResourceTags { get; set; }
        [DataMember]
        public List<ResourceTag> DeletedResourceTags { get; set; }
        [DataMember]
        public List<RelationshipTag> UpdatedRelationshipTags { get; set; }
        [DataMember]
        public List<RelationshipTag> AddedRelationshipTags { get; set; }
        [DataMember]
        public List<RelationshipTag> DeletedRelationshipTags { get; set; }
        [DataMember]
        public List<Resource> AddedResources { get; set; }
        [DataMember]
        public List<Resource> UpdatedResources { get; set; }
        [DataMember]
        public List<Resource> DeletedResources { get; set; }
        /// <summary>
        /// AddedSharedUsers, the vote sets, Activities, the element calculated values and the
        /// excluded category lists are not checked by RequiresSave, so a batch holding only these
        /// reports that nothing needs saving.
        /// </summary>
        [DataMember]
        public List<RoadmapSharedRole> AddedSharedUsers { get; set; }
        [DataMember]
        public Votes AddedVotes { get; set; }
        [DataMember]
        public Votes DeletedVotes { get; set; }
        [DataMember]
        public List<Annotation> AddedAnnotations { get; set; }
        [DataMember]
        public List<Annotation> UpdatedAnnotations { get; set; }
        [DataMember]
        public List<Annotation> DeletedAnnotations { get; set; }
        [DataMember]
        public List<Activity> Activities { get; set; }
        [DataMember]
        public List<ElementTagAllocation> AddedTagAllocations { get; set; }
        [DataMember]
        public List<ElementTagAllocation> DeletedTagAllocations { get; set; }

        [DataMember]
        public string Version { get; set; }
        [DataMember]
        public List<ExcludedCategory> AddedExcludedCategories { get; set; }
        [DataMember]
        public List<ExcludedCategory> DeletedExcludedCategories { get; set; }

        /// <summary>
        /// Walks the change groups in a fixed order and returns true at the first one that is
        /// non-empty, finishing with UpdatedRoadmap. For example, a batch with one deleted comment
        /// and nothing else returns at the first line. Most groups are called without a null check,
        /// so a collection set to null makes Any() throw ArgumentNullException unless an earlier
        /// group already returned true.
        /// </summary>
        public bool RequiresSave
        {
            get
            {
                if (AddedComments.Any() || DeletedComments.Any()) return true;
                if (AddedElements.Any() || DeletedElements.Any()) return true;
                if (AddedViews.Any()) return true;
                if (UpdatedViews.Any()) return true;
                if (DeletedViews.Any()) return true;
                if (AddedTags.Any() || UpdatedTags.Any() || DeletedTags.Any()) return true;
                if (UpdatedCategories.Any() || AddedCategories.Any() || DeletedCategories.Any()) return true;
                if (AddedSubCategories.Any() || DeletedSubCategories.Any() || UpdatedSubCategories.Any()) return true;
                if (UpdatedAttributes.Any() || AddedAttributes.Any() || DeletedAttributes.Any()) return true;
                if (UpdatedParameters.Any() || AddedParameters.Any() || DeletedParameters.Any()) return true;
                if (UpdatedRelationshipAttributes.Any() || AddedRelationshipAttributes.Any() || DeletedRelationshipAttributes.Any()) return true;
                if (AddedResourceTags.Any() || UpdatedResourceTags.Any() || DeletedResourceTags.Any()) return true;
                if (AddedRelationships.Any() || DeletedRelationships.Any()) return true;
                if (AddedRelationshipTags.Any() || UpdatedRelationshipTags.Any() || DeletedRelationshipTags.Any()) return true;
                if (AddedResources.Any() || UpdatedResources.Any() || DeletedResources.Any()) return true;
                if (AddedRoadmapPanels.Any() || UpdatedRoadmapPanels.Any() || DeletedRoadmapPanels.Any()) return true;
                if (AddedElementPanels.Any() || UpdatedElementPanels.Any() || DeletedElementPanels.Any()) return true;
                if (AddedOrUpdatedStoryboards.Any() || AddedStoryboards.Any() || UpdatedStoryboards.Any() || DeletedStoryboards.Any()) return true;
                if (AddedAttributeValues.Any() || UpdatedAttributeValues.Any() || DeletedAttributeValues.Any()) return true;
                if (AddedParameterValues.Any() || UpdatedParameterValues.Any() || DeletedParameterValues.Any()) return true;
                if (AddedRelationshipAttributeValues.Any() || UpdatedRelationshipAttributeValues.Any() || DeletedRelationshipAttributeValues.Any()) return true;
                if (AddedRelationshipCalculatedValues.Any() || UpdatedRelationshipCalculatedValues.Any() || DeletedRelationshipCalculatedValues.Any()) return true;
                if (AddedAnnotations.Any() || UpdatedAnnotations.Any() || DeletedAnnotations.Any()) return true;
                // These three are the only collections guarded against null here, so a null
                // UpdatedElements or tag allocation list counts as empty instead of throwing.
                if ((UpdatedElements!=null && UpdatedElements.Any())||( AddedTagAllocations!=null && AddedTagAllocations.Any()) || (DeletedTagAllocations!=null && DeletedTagAllocations.Any())) return true;
                if (UpdatedRoadmap != null) return true;
                return false;
            }
        }

        /// <summary>
        /// Builds a one-line text of counts: added, deleted and a constant 0 for items, then added
        /// and deleted element panels, then added, updated and deleted resources. With 3 added and
        /// 1 deleted elements, 2 added element panels, none deleted, and resources 1/0/2, it yields
        /// " items:3/1/0 panels2/0 resources1/0/2". Each Count is read directly, so every
        /// referenced collection must be non-null.
        /// </summary>
        public string GetSaveSummary()
        {
            return string.Format(" items:{0}/{1}/{2} panels{3}/{4} resources{5}/{6}/{7}", 
                AddedElements.Count, DeletedElements.Count, 0, AddedElementPanels.Count, DeletedElementPanels.Count, 
                AddedResources.Count, UpdatedResources.Count, DeletedResources.Count);
        }

        /// <summary>
        /// Not set or read anywhere in this class; its value comes from whatever code performs the
        /// save.
        /// </summary>
        public bool SaveFailed { get; set; }
    }

    /// <summary>
    /// Pairs a team identifier string with a string holding JSON text; nothing here parses or
    /// validates either value.
    /// </summary>
    public class TeamUpdateDTO
    {
        public string TeamID { get; set; }
        public string JSONResult { get; set; }
    }

    /// <summary>
    /// ObservableCollection routes both Add and Insert through InsertItem, so this override filters
    /// every item added by either call. A refused item is dropped without an exception and without
    /// a CollectionChanged notification, so callers cannot tell from the call itself whether the
    /// item went in.
    /// </summary>
    public class Relationships : System.Collections.ObjectModel.ObservableCollection<Relationship>
    {
        protected override void InsertItem(int index, Relationship item)
        {
            if (this.NotDuplicate(item))
            {
                base.InsertItem(index, item);
            }
        }

        /// <summary>
        /// Scans the whole collection twice, once per orientation, and returns false if either scan
        /// finds a match, so insertion costs time linear in the current size. Only the two element
        /// IDs are compared; other fields of the relationship are ignored, so two relationships
        /// between the same elements that differ in anything else still count as duplicates.
        /// </summary>
        public bool NotDuplicate(Relationship item)
        {
            //Prevent duplicates here by ignoring a new relationship between the same two elements.
            int count1 = this.Where(r => r.Element1ID == item.Element1ID && r.Element2ID == item.Element2ID).Count();
            if (count1 > 0)
                return false;
            // The reversed check makes the pair unordered: with an existing relationship whose
            // Element1ID is A and Element2ID is B, a new one from B to A also gives a count above
            // zero and is refused.
            int count2 = this.Where(r => r.Element1ID == item.Element2ID && r.Element2ID == item.Element1ID).Count();
            if (count2 > 0)
                return false;
            return true;

        }
    }
}
