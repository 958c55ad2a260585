/*
 * Builds a flat, lighter copy of a Roadmap, taking the roadmap's own fields one by one and turning
 * the owner into plain values: user name, full name, premium flag and image timestamp. The Roadmap
 * constructor reads roadmap.Owner, so it needs an owner. The parameterless constructor leaves
 * everything at defaults except the image timestamp. Public and team state, and the owner image
 * URL, are computed on each read from the stored fields.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// AutoDual has a dual COM class interface generated, so COM clients can reach the public
    /// members.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class RoadmapLite : INotifyPropertyChanged
    {
        public RoadmapLite()
        {
            // Starts at DateTime.MinValue marked UTC, so Kind is Utc before any set and
            // OwnerImageUrl then ends in lu=0.
            _OwnerImageLastChanged = DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
        }
        public RoadmapLite(Roadmap roadmap)
        {
            this.Name = roadmap.Name;
            this.ID = roadmap.ID;
            this.Description = roadmap.Description;
            this.Status = roadmap.Status;
            this.ImageID = roadmap.ImageID;
            this.PublishAction = roadmap.PublishAction;
            this.TeamID = roadmap.TeamID;
            this.ShareAction = roadmap.ShareAction;
            this.OwnerUserName = roadmap.Owner.Username;
            // The premium flag is worked out once by the roadmap for its owner and stored as a
            // plain value.
            this.IsRoadmapOwnerPremiumUser = roadmap.IsRoadmapOwnerPremiumUser(roadmap.Owner);
            // Concatenation treats a null name as empty, so "Ann" and null give "Ann ".
            this.OwnerFullName = roadmap.Owner.FirstName + " " + roadmap.Owner.LastName;
            this._OwnerImageLastChanged = DateTime.SpecifyKind(roadmap.Owner.ImageLastChanged, DateTimeKind.Utc);
            this.CreatedAt = roadmap.CreatedAt;
            this.ElementCount = roadmap.ElementCount;
            this.IsFeatured = roadmap.IsFeatured;
            this.ViewCount = roadmap.ViewCount;
            this.IsTemplateRoadmap = roadmap.IsTemplateRoadmap;
            this.CanShare = roadmap.CanShare;
            this.CanMakePublic = roadmap.CanMakePublic;
            this.PackID = roadmap.PackID;
            this.Groups = roadmap.Groups;
            this.IsEnterpriseTemplate = roadmap.IsEnterpriseTemplate;
            this.IsDeleted = roadmap.IsDeleted;
            this.ArchiveSourceId = roadmap.ArchiveSourceId;
            this.IsDataPool = roadmap.IsDataPool;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region PublishAction
        public string Name { get; set; }
        public Guid ID { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public Guid ImageID { get; set; }

        /// <summary>
        /// Only pub and publicnotpub count as public; any other PublishAction gives false.
        /// </summary>
        public bool IsPublic { get { return PublishAction == PublishAction.pub || PublishAction == PublishAction.publicnotpub; } }
        /// <summary>
        /// Both null and "" mean no team.
        /// </summary>
        public bool IsTeamRoadmap { get { return !string.IsNullOrEmpty(TeamID); } }

        /// <summary>
        /// For user "ann" with ticks 0 this gives "ann?t=u&amp;lu=0", so a changed image timestamp
        /// yields a different URL.
        /// </summary>
        public string OwnerImageUrl { get { return string.IsNullOrEmpty(OwnerUserName) ? "" : OwnerUserName + "?t=u&lu=" + OwnerImageLastChanged.Ticks.ToString(); } }

        private DateTime _OwnerImageLastChanged;
        public DateTime OwnerImageLastChanged
        {
            get
            {
                return _OwnerImageLastChanged;
            }
            set
            {
                // SpecifyKind relabels Kind without converting, so a Local time keeps its clock
                // reading but becomes UTC.
                _OwnerImageLastChanged = DateTime.SpecifyKind(value, DateTimeKind.Utc);
            }
        }
        public PublishAction PublishAction { get; set; }
        public string TeamID { get; set; }

        public ShareAction ShareAction { get; set; }
        public string OwnerUserName { get; set; }
        public string OwnerFullName { get; set; }
        public DateTime CreatedAt { get; set; }
        public int ElementCount { get; set; }
        /// <summary>
        /// The Roadmap constructor does not copy this, so it stays false unless set later.
        /// </summary>
        public bool IsUserSubscribed { get; set; }
        public bool IsFeatured { get; set; }
        public bool IsRoadmapOwnerPremiumUser { get; set; }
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
        #endregion
    }
}
