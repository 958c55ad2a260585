/*
 * Declares the enumerations used by the entity models, plus one small interface for a
 * post-deserialization hook. Most members take implicit values counting up from zero in
 * declaration order, so reordering or inserting members changes their numbers. ShareAction,
 * ImageType and the tail of UserEvent pin explicit values instead, and two enums carry StringValue
 * text.
 */
using DALRITRO.Common.Attributes;
using DALRITRO.Common.Classes;
using DALRITRO.Entities.Interfaces;

namespace DALRITRO.Entities.Models
{
    public enum BadRequestDetails
    {
        InvalidEmail,
    }

    public enum DirectoryRole
    {
        Member,
        Admin,
        DomainViewer,
    }

    #region Element type

    public enum ElementType
    {
        type_event
    }

    #endregion Element type

    public enum FileUploadType
    {
        ProfileImage,
        Resource,
        RoadmapSnap,
        TeamLogo,
        AdminsViewerFile,
        MembersViewerFile
    }

    public enum ForbiddenDetails
    {
        IsLockedOut,
        IsUnApproved,
        AlreadyHadSoloEval,
        IsDisabled
    }

    /// <summary>
    /// Implementing types get one parameterless callback, named for work to run once an object has
    /// been filled from serialized data.
    /// </summary>
    public interface IPostDeserializeAction
    {
        void OnPostDeserialization();
    }

    #region "Enumerations"

    #region Templates

    /// <summary>
    /// None is explicitly 0, so default(ImageType) and an unset field both read as None.
    /// </summary>
    public enum ImageType
    {
        None = 0,
        CategoryDefault = 1,
        CustomImage = 2
    }

    #endregion Templates

    public enum IndividualPublisherOption
    {
        None, AdminsOnly, Everyone
    }

    public enum ItemAppearanceImagePosition
    {
        CentreCentre, TopCentre, CentreRight, BottomCentre, CentreLeft, TopRight, BottomRight, BottomLeft, TopLeft
    }

    public enum NudgeContextType
    {
        None, Roadmap, Event
    }
    /// <summary>
    /// Defines the valid roles for a Pack
    /// </summary>
    public enum PackRole
    {
        Administrator,
        Member
    }

    public enum PartnerRole { admin, member }

    /// <summary>
    /// Members are lowercase, so ToString yields short codes such as "pub" or "restrictpub" rather
    /// than PascalCase text.
    /// </summary>
    public enum PublishAction { none, pub, restrictpub, publicnotpub, restrictednotpub, publicnotanon };
    public enum RelationshipAnimationLevel
    {
        [StringValue("Off")]
        Off,
        [StringValue("Low")]
        Low,
        [StringValue("Medium")]
        Medium,
        [StringValue("High")]
        High,
    }
    /// <summary>
    /// Each member carries a StringValue label that differs from its name, e.g. CurvedLow maps to
    /// "Curved - Low".
    /// </summary>
    public enum RelationshipStyle
    {
        [StringValue("Direct")]
        Direct,
        [StringValue("Curved - Low")]
        CurvedLow,
        [StringValue("Curved - Medium")]
        CurvedMedium,
        [StringValue("Curved - High")]
        CurvedHigh,
    }
    /// <summary>
    /// Values rise with the level of access, from none (0) to owner (4), so numeric comparison
    /// orders these levels.
    /// </summary>
    public enum ShareAction
    {
        none = 0,
        view = 1,
        edit = 2,
        admin = 3,
        owner = 4
    }
    public enum SignInType { CalsaNo, Office365Personal, Office365Enterprise, SamlOnPrem, SamlEnterprise, JWT, Google }

    public enum TeamCreationResultType
    {
        Success,
        Fail
    }
    public enum TeamRole { admin, member }

    /// <summary>
    /// Values count from selectMode = 0, so none is 34 and default(UserEvent) is selectMode, not
    /// none.
    /// </summary>
    public enum UserEvent
    {
        selectMode,
        changeZoom,
        textFilter,
        tagFilter,
        publishedStagedFilter,
        categoryFilter,
        ownerFilter,
        sizeBy,
        depthBy,
        panelSort,
        XAxis,
        YAxis,
        YTimeAxis,
        showShadows,
        panelGroupBy,
        panelSortAsc,
        showTails,
        textMode,
        timeFilter,
        cameraPos,
        panelTopRow,
        showAllRelationships,
        showRelationshipsForEvent,
        showAndAddRelationshipsForEvent,
        hideRelationshipsForEvent,
        showRelationshipsForEventRadially,
        hideRelationshipsForEventRadially,
        showEvent,
        showNextEvent,
        hideEvent,
        showPanel,
        captureStatus,
        showRelationshipComments,
        presentationMode,
        none,
        filterReset,
        filterBehaviour,
        threeDX,
        threeDY,
        threeDOrientation,
        threeDReverseZ,
        /// <summary>
        /// threeDReverseZ is implicitly 40, so 41 continues without a gap; the explicit numbers
        /// keep these four fixed if earlier members change.
        /// </summary>
        elementInfoSort = 41,
        elementInfoGroupBy = 42,
        elementInfoSortDsc = 43,
        elementAttributeScoreFilter = 44,
    }

    public enum UserRoles
    {
        User,
        SystemAdmin,
        CustomerAdmin
    }

    public enum ViewAspectRatioMode
    {
        FitToSpace,
        FixedAspectRatio,
        UseStoryDefault
    }

    #endregion "Enumerations"
}
