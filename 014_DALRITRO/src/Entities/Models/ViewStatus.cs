/*
 * Holds the settings of one view as public fields: selection, filters, axis and chart choices,
 * layout margins and item appearance. Field initializers run first, then the constructor, which
 * sets only a few values. InitWithValues then puts almost every field back to a baseline,
 * including one ItemFilter set up by that class's own InitWithValues. AttributeFilterLite and
 * CalculatedValueFilterLite describe range and label filters on one attribute or calculated value.
 * Their IsSame methods test whether two such filters match.
 */
using Newtonsoft.Json;
using DALRITRO.API.ComInterop.Models;
using DALRITRO.Util.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DALRITRO.Entities.Models
{
	/// <summary>
	/// All state is in public fields with no validation. Some fields have initializers and others
	/// rely on CLR defaults, so a ViewStatus made only by the constructor differs from one reset by
	/// InitWithValues.
	/// </summary>
	public class ViewStatus
	{
		/// <summary>
		/// Field initializers run before this body, so the five itemAppearanceImage objects already
		/// exist when SetDefaultValues is called on them. Without those initializers each call
		/// would throw NullReferenceException. Lists without an initializer, such as
		/// selectedTagsGUID or hiddenCategories, stay null until InitWithValues runs.
		/// </summary>
		public ViewStatus()
		{
			includeNewCategories = true;

			itemAppearanceImage1.SetDefaultValues();
			itemAppearanceImage2.SetDefaultValues();
			itemAppearanceImage3.SetDefaultValues();
			itemAppearanceImage4.SetDefaultValues();
			itemAppearanceImage5.SetDefaultValues();
		}

		/// <summary>
		/// Assigns new list and array instances rather than clearing the old ones, so code holding
		/// a reference to a previous list no longer sees this object's state. Fields not assigned
		/// here keep whatever they held before. Examples are userBackgroundOpacity, filterLogicNot,
		/// excludedOwnerFilters, hiddenSourceStories, calculatedValuesThresholds, timelineMarkers
		/// and the camera fields.
		/// </summary>
		public void InitWithValues()
		{
			selectedEventGUID = Guid.Empty;
			rootEventGUID = Guid.Empty;
			// threedViewMode is reset to -1, not to the int default of 0 that a constructor-only
			// object keeps.
			threedViewMode = -1;
			userZoom = 1.0;
			selectedTagsGUID = new List<Guid>();
			excludedTagGroups = new List<string>();
			expandedTagGroups = new List<string>();
			selectedRelTagsGUID = new List<Guid>();
			selectedDirections = new List<Relationship.RelationshipDirection>();
			// String settings are reset to "" here, while many chart, filter and table settings
			// further down use the literal "None" instead. Code comparing them must allow for both
			// forms.
			strFilterText = "";
			excludeTags = true;
			excludePublished = true;
			excludeStaged = true;
			hiddenCategories = new List<Guid>();
			hiddenSubCategories = new List<Guid>();
			includeNewCategories = true;
			visibleCategories = new List<Guid>();
			visibleSubCategories = new List<Guid>();
			excludedCategoryFilters = new List<Guid>();
			hiddenItemTypes = new List<string>();
			excludedItemTypeFilters = new List<string>();
			hiddenRelationshipTypes = new List<string>();
			excludedRelationshipTypeFilters = new List<string>();
			hiddenOwners = new List<string>();
			// The view-level filter starts with filterLogicAND false. The ItemFilter added at the
			// end of this method starts with filterLogicAND true, so the two defaults differ.
			filterLogicAND = false;
			filterRelLogicAND = false;
			sizeBy = "";
			depthBy = "";
			panelSort = "";
			stackSort = "";
			XAxis = "";
			YAxis = "";
			YTimeAxis = "";
			StartTimeAxis = "";
			EndTimeAxis = "";
			XAxis3d = "";
			YAxis3d = "";
			XOrganise = "";
			YOrganise = "";
			YStack = "";
			orientation3d = 0;
			reverseZAxis = false;
			shadows3d = false;
			showShadows = false;
			panelGroupBy = false;
			panelSortAsc = false;
			stackSortDesc = false;
			organiseSortDesc = false;
			textOutsideEventMode = 0;
			startTimeFilter = 0;
			// The time window is reset to the pair 0 and 1. That is the same pair
			// ItemFilter.InitWithValues uses for its date windows and the filter classes use for
			// LowerValueRatio and UpperValueRatio.
			endTimeFilter = 1;
			// Both camera arrays get three elements, all 0.0, rather than null.
			cameraPos = new double[3];
			cameraPosNew = new double[3];
			panelTopRow = 0;
			showAllRelationships = false;
			viewMode = 0;
			showPanel = "";
			panelContents = "";
			panelType = "";
			panelID = Guid.Empty;
			showRelComments = false;
			slideComment = "";
			slideTitle = "";
			showPanelInFullscreen = false;
			sizeByTheatre = "";
			sizeByTimeline = "";
			sizeByCompare = "";
			sizeByCanvas = "";
			elementInfoGroupBy = false;
			elementInfoSort = "";
			elementInfoSortDsc = false;
			textOutsideEventModeTimeline = 0;
			textOutsideEventModeCompare = 0;
			textOutsideEventModeCanvas = 0;
			textOutsideEventModeStack = 0;
			backgroundImage = "";
			legendCategory = false;
			legendOwners = false;
			legendTags = false;
			legendItemType = false;
			legendRelationshipType = false;
			legendSourceStory = false;
			themeColours = 0;
			activeCanvas = 0;
			hideCanvasTray = false;
			hideAttributesTray = false;
			hideChartTotal = false;
			hideEmptyValues = false;
			chartGroupBy = "None";
			secondaryChartOrderBy = "None";
			chartSplitBy = "None";
			chartValue = "Items Count";
			// chartValues starts with the one string that chartValue is also set to, "Items
			// Count".
			chartValues = new List<string>() { "Items Count" };
			// Three colour strings in rgb() form, one list entry each. They are stored as plain
			// strings, not parsed.
			chartValueColors = new List<string>() { "rgb(0,95,173)", "rgb(240,100,0)", "rgb(0,147,48)" };
			secondaryChartValue = "Primary chart value (default)";
			chartOrderBy = "None";
			secondaryChartSortDirection = "None";
			showChartLabels = true;
			chartCategory = Guid.Empty;
			chartSeriesIndex = 0;
			chartStringCategoryValue = "None";
			chartStack = 0;
			switchChartColors = false;
			filterAttribute1 = "None";
			filterAttribute2 = "None";
			// Starts with one "None" entry, matching filterAttribute1 and filterAttribute2, which
			// are also "None".
			filterAttributeN = new List<string>() { "None" };
			attributeFilters = "";
			attributesThresholds = new List<AttributeFilterLite>();
			totalValue = "None";
			labelColor = "None";
			excludedLabelFilters1 = new List<Guid>();
			excludedLabelFilters2 = new List<Guid>();
			excludedLabelFiltersN = new List<string>();
			relationshipColorBy = "None";
			relationshipThicknessBy = "None";
			relationshipShowValue = "None";
			relationshipInViewValue = 0;
			relationshipClickBehaviour = "Open item";
			relationshipTotalBy = "None";
			collapseQuickFilter = false;
			quickFilterDropdowns = false;
			filterRelAttribute1 = "None";
			filterRelAttribute2 = "None";
			// The relationship filter list also starts with a single "None", so it is never empty
			// after a reset.
			filterRelAttributeN = new List<string>() { "None" };
			legendRelTags = false;
			excludedRelLabelFiltersN = new List<string>();
			excludedRelTagGroups = new List<string>();
			expandedRelTagGroups = new List<string>();
			locationBy = "";
			locationZoom = 11;
			// An empty array, not null, so code reading locationCenter gets Length 0 rather than
			// an exception.
			locationCenter = new double[0];
			locationTypeId = "r";
			locationBounds = "";
			locationShowLabels = 0;
			wallPosition = "";
			alternateColumnColours = false;
			tableColumns = new List<TableViewColumn>();
			tableBestFit = false;
			// The float literal 18f widens to the double field without loss and equals the field
			// initializer of 18.
			tableFontSize = 18f;
			tableSortBy = "None";
			tableSortAsc = true;
			timelineScaleMode = 0;
			// Reset to null rather than "". itemAppearanceBackground gets "Category", the same as
			// its field initializer.
			itemAppearanceText = null;
			itemAppearanceBackground = "Category";
			itemAppearanceImageMode = 0;
			// Replaces the image objects the constructor prepared with SetDefaultValues. After a
			// reset, each of the five holds only Name "None" and Position CentreCentre plus
			// whatever the ItemAppearanceImage type itself gives.
			itemAppearanceImage1 = new ItemAppearanceImage { Name = "None", Position = ItemAppearanceImagePosition.CentreCentre };
			itemAppearanceImage2 = new ItemAppearanceImage { Name = "None", Position = ItemAppearanceImagePosition.CentreCentre };
			itemAppearanceImage3 = new ItemAppearanceImage { Name = "None", Position = ItemAppearanceImagePosition.CentreCentre };
			itemAppearanceImage4 = new ItemAppearanceImage { Name = "None", Position = ItemAppearanceImagePosition.CentreCentre };
			itemAppearanceImage5 = new ItemAppearanceImage { Name = "None", Position = ItemAppearanceImagePosition.CentreCentre };
			itemAppearanceTextColor = "Auto";
			expandedWBSRows = new List<string>();
			explodedWBSRows = new List<string>();
			enterpriseFilterText = "";
			isEnterpriseView = false;
			zAxis2 = "None";
			disableAnimation = false;
			nameLabelRotationAngle = 27;
			additionalValues = new List<AdditionalValues>();
			connectedTo = new List<string>();
			connectedToLevel = 0;

			// The list is rebuilt with exactly one ItemFilter. It is fully initialized, so its own
			// lists are non-null, and it carries that class's defaults, for example excludeStaged
			// false where this view uses true.
			itemFilters = new List<ItemFilter>();
			ItemFilter itemfilter = new ItemFilter();
			itemfilter.InitWithValues();
			itemFilters.Add(itemfilter);

			displayAllRelationships = false;

			itemAppearanceBackgroundCustomColor = null;
			itemAppearanceBorderCustomColor = null;
			itemAppearanceTextCustomColor = null;
			genericThresholds = new List<GenericThresholds>();
			timelineBestFit = true;
			timelineRowHeight = 80;
			trayHeight = 15;
			maxItemTextLength = 20;

			mapMarkerType = 1;

			selectedFormId = Guid.Empty;
			hideEmptyRows = false;
			hideEmptyColumns = false;
			hideChildrenTextWBS = false;

			selectedAttributesForWidget = new List<Guid>();
			selectedRelationshipAttributesForWidget = new List<Guid>();

			showTrayIfEmpty = false;

			// These six layout values equal their field initializers, so constructor-only and
			// reset objects agree on margins and axis sizes.
			gridYAxisWidth = 0.07;
			gridXAxisHeight = 0.11;
			viewMarginTop = 0.07;
			viewMarginRight = 0.005;
			viewMarginBottom = 0.01;
			viewMarginLeft = 0.005;

            //Axis Customizable
            xAxisTitleDisplay = 0;
            yAxisTitleDisplay = 0;

			// The nullable settings displayMilestonesOnTop, sideViewIsPinned and
			// relationshipAnimationLevel are reset to null, meaning no value, rather than to false
			// or a default member.
			displayMilestonesOnTop = null;
			reverseSecondaryChartLabelOrder = false;

			widgetSortBy = "Category";
			widgetSortAsc = true;

			// Pairs the UseStoryDefault mode with a null aspectRatio string. Both match the field
			// defaults.
			aspectRatioMode = ViewAspectRatioMode.UseStoryDefault;
			aspectRatio = null;

			dragItemsEnabled = false;
			createRelationships = false;

			quickEditFields = null;

			selectedLabelForRelationshipColor = null;
			selectedLabelForRelationshipThickness = null;

			// itemShape is an int? but is reset to -1, not null. A constructor-only object leaves
			// it null, so both values can occur.
			itemShape = -1;

			passAllWidgetAttributes = true;

			sideViewIsPinned = null;
			sideViewIsLocked = false;
			sideViewGuide = null;

			sizeableItems = false;

			relationshipStyle = RelationshipStyle.Direct;
			relationshipAnimationLevel = null;

			listGroupBy = "None";
			reverseYAxis = false;
		}

		/// <summary>
		/// Returns true when the strings are equal, when str2 is null or empty, or when one is ""
		/// and the other is "none" in any letter case. The order of the arguments matters. For
		/// example, ("A", "") returns true at the second check, but ("", "A") falls through every
		/// check and returns false. ("", "NONE") returns true at the third check, since ToLower
		/// gives "none". str2 cannot be null by the time ToLower is called because the second check
		/// already returned.
		/// </summary>
		private bool CheckForSame(string str1, string str2)
		{
			if (str1 == str2) return true;
			if (str2 == "" || str2 == null) return true;
			if (str1 == "" && str2.ToLower() == "none") return true;
			// Reached only when str2 is non-empty, because an empty or null str2 has already
			// returned true above.
			if (str2 == "" && str1.ToLower() == "none") return true;
			return false;
		}

		public Guid selectedEventGUID;
		public Guid rootEventGUID;
		public int threedViewMode;
		public double userZoom;
		public double userBackgroundOpacity;
		public List<Guid> selectedTagsGUID;
		public List<string> excludedTagGroups;
		public List<string> expandedTagGroups;
		public List<Guid> selectedRelTagsGUID;
		/// <summary>
		/// The list element type is an enum nested in Relationship, taken from the imported
		/// ComInterop models namespace.
		/// </summary>
		public List<Relationship.RelationshipDirection> selectedDirections;
		public string strFilterText;
		public bool excludeTags;
		public bool excludePublished;
		public bool excludeStaged;
		public List<Guid> hiddenCategories;
		public List<Guid> hiddenSubCategories;
		public bool includeNewCategories;
		public List<Guid> visibleCategories;
		public List<Guid> visibleSubCategories;
		public List<Guid> excludedCategoryFilters;
		/// <summary>
		/// This field and several others below have initializers, so they are non-null even before
		/// InitWithValues. Fields such as excludedOwnerFilters have none and are null.
		/// </summary>
		public List<string> hiddenOwners = new List<string>();
		public List<string> excludedOwnerFilters;
		public bool filterLogicAND;
		public bool filterLogicNot;
		public bool filterRelLogicAND;
		public string sizeBy;
		public string depthBy;
		public string panelSort;
		public string stackSort;
		public string XAxis;
		public string YAxis;
		public string YTimeAxis;
		public string StartTimeAxis;
		public string EndTimeAxis;
		public string XAxis3d;
		public string YAxis3d;
		public string XOrganise;
		public string YOrganise;
		public string YStack;
		public int orientation3d;
		public bool reverseZAxis;
		public bool shadows3d;
		public bool showShadows;
		public bool panelGroupBy;
		public bool panelSortAsc;
		public bool stackSortDesc;
		public bool organiseSortDesc;
		public int textOutsideEventMode;
		/// <summary>
		/// Three more start/end pairs follow for dates created, last edited and end dates.
		/// InitWithValues does not set them, so they stay 0 unless assigned elsewhere.
		/// </summary>
		public double startTimeFilter;
		public double endTimeFilter;
		public double dateCreatedStartFilter;
		public double dateCreatedEndFilter;
		public double lastEditedStartFilter;
		public double lastEditedEndFilter;
		public double endDateStartFilter;
		public double endDateEndFilter;
		/// <summary>
		/// cameraPos and cameraPosNew are separate arrays; InitWithValues gives each its own zeroed
		/// array of length three.
		/// </summary>
		public double[] cameraPos;
		public double[] cameraPosNew;
		public double panelTopRow;
		public bool showAllRelationships;
		public bool animateRelationships;
		public int showRelationshipLevels;
		public int viewMode;
		public string showPanel;
		public string panelContents;
		public string panelType;
		public Guid panelID;
		public bool showRelComments;
		public string slideComment;
		public string slideTitle;
		public bool showPanelInFullscreen;
		public string sizeByTheatre;
		public string sizeByTimeline;
		public string sizeByCompare;
		public string sizeByCanvas;
		public bool elementInfoGroupBy;
		public string elementInfoSort;
		public bool elementInfoSortDsc;
		public bool showTails;
		public int textOutsideEventModeTimeline;
		public int textOutsideEventModeCompare;
		public int textOutsideEventModeCanvas;
		public int textOutsideEventModeStack;
		public double[] advFilterCharacterisicLowerRatios;
		public double[] advFilterCharacterisicUpperRatios;
		public double[] advFilterOutcomeLowerRatios;
		public double[] advFilterOutcomeUpperRatios;
		public string backgroundImage;
		public string skybox;
		public string viewIcon;
		public bool fixedFontSize;
		public bool dontEllipseText;
		public double cameraAlpha;
		public double cameraBeta;
		public double cameraRadius;
		public double cameraX;
		public double cameraY;
		public double cameraZ;
		public bool legendCategory;
		public bool legendTags;
		public bool legendOwners;
		public bool legendItemType;
		public bool legendRelationshipType;
		public bool legendSourceStory;
		public int themeColours;
		public int activeCanvas;
		public bool hideCanvasTray;
		public bool hideAttributesTray;
		public bool hideChartTotal;
		public bool hideEmptyValues;
		public string chartGroupBy;
		public string secondaryChartOrderBy;
		public string chartSplitBy;
		public string chartValue;
		public List<string> chartValues;
		public List<string> chartValueColors;
		public string secondaryChartValue;
		public string chartOrderBy;
		public string secondaryChartSortDirection;
		public bool showChartLabels;
		public Guid chartCategory;
		public int chartSeriesIndex;
		public string chartStringCategoryValue;
		public int chartStack;
		public bool switchChartColors;
		public int timelineLayoutMode;
		public string filterAttribute1;
		public string filterAttribute2;
		public List<string> filterAttributeN;
		public string attributeFilters;
		public int backgroundTheme;
		public string totalValue;
		public string labelColor;

		/// <summary>
		/// Four threshold lists with different element types. InitWithValues creates only
		/// attributesThresholds; the calculated-value and relationship lists stay null until set.
		/// </summary>
		public List<AttributeFilterLite> attributesThresholds;
		public List<CalculatedValueFilterLite> calculatedValuesThresholds;
		public List<RelationshipAttributeFilterLite> relationshipAttributesThresholds;
		public List<RelationshipCalculatedValueFilterLite> relationshipCalculatedValuesThresholds;

		public List<TimelineLine> timelineMarkers;
		public List<Guid> excludedLabelFilters1;
		public List<Guid> excludedLabelFilters2;
		public List<string> excludedLabelFiltersN;
		public bool bDontRotate3dItems;
		public bool autoRotate3D;
		public bool clipBackground;
		public bool fitBackground;
		public bool autoCreateBackground;
		public string relationshipColorBy;
		public string relationshipThicknessBy;
		public string relationshipShowValue;
		public int relationshipInViewValue;
		public string relationshipTotalBy;
		public string relationshipClickBehaviour;

		public string stackDirection;
		public bool stackWrap;

		public bool collapseQuickFilter;
		public bool quickFilterDropdowns;
		public string filterRelAttribute1;
		public string filterRelAttribute2;
		public List<string> filterRelAttributeN;
		public bool legendRelTags;
		public List<Guid> excludedRelLabelFilters1;
		public List<Guid> excludedRelLabelFilters2;
		public List<string> excludedRelLabelFiltersN;
		public List<string> excludedRelTagGroups;
		public List<string> expandedRelTagGroups;

		public string locationBy;
		public int locationZoom;
		public double[] locationCenter;
		public string locationTypeId;
		public string locationBounds;
		public int locationShowLabels;

		public string wallPosition;
		public bool alternateColumnColours;
		public List<TableViewColumn> tableColumns;
		public bool tableBestFit;
		/// <summary>
		/// The initializers on this line and the next two give constructor-only objects the same
		/// table defaults InitWithValues uses.
		/// </summary>
		public double tableFontSize = 18;
		public string tableSortBy = "None";
		public bool tableSortAsc = true;

		public double timelineScaleMode;

		public string itemAppearanceText;
		public string itemAppearanceBackground = "Category";
		public double itemAppearanceImageMode;

		/// <summary>
		/// All five images are declared in one statement, each with its own new instance. These
		/// initializers are what make the constructor's SetDefaultValues calls possible.
		/// </summary>
		public ItemAppearanceImage itemAppearanceImage1 = new ItemAppearanceImage(), itemAppearanceImage2 = new ItemAppearanceImage(), itemAppearanceImage3 = new ItemAppearanceImage(), itemAppearanceImage4 = new ItemAppearanceImage(), itemAppearanceImage5 = new ItemAppearanceImage();

		public string itemAppearanceTextColor;

		public List<string> expandedWBSRows;
		public List<string> explodedWBSRows;

		public string enterpriseFilterText = "";
		public bool isEnterpriseView;
		public string zAxis2 = "None";

		public List<string> hiddenItemTypes = new List<string>();
		public List<string> excludedItemTypeFilters;
		public List<string> hiddenRelationshipTypes = new List<string>();
		public List<string> excludedRelationshipTypeFilters;
		public List<string> hiddenSourceStories = new List<string>();
		public List<string> excludedSourceStoryFilters;
		public bool disableAnimation;
		public int nameLabelRotationAngle = 27;
		public List<AdditionalValues> additionalValues = new List<AdditionalValues>();
		public List<string> connectedTo = new List<string>();
		public int connectedToLevel;
		public List<ItemFilter> itemFilters;

		public bool displayAllRelationships;

		/// <summary>
		/// Custom colours are raw byte arrays and null by default. Null is what InitWithValues
		/// sets, leaving the chosen colour absent.
		/// </summary>
		public byte[] itemAppearanceBackgroundCustomColor;
		public byte[] itemAppearanceBorderCustomColor;
		public byte[] itemAppearanceTextCustomColor;

		public List<GenericThresholds> genericThresholds = new List<GenericThresholds>();

		public bool timelineBestFit = true;
		public double timelineRowHeight = 80;
		public double trayHeight = 15;
		/// <summary>
		/// maxItemTextLength is an int, while the preceding sizes are doubles.
		/// </summary>
		public int maxItemTextLength = 20;

		public int mapMarkerType;

		public Guid selectedFormId;
		public bool hideEmptyRows;
		public bool hideEmptyColumns;
		public bool hideChildrenTextWBS;

		public List<Guid> selectedAttributesForWidget;
		public List<Guid> selectedRelationshipAttributesForWidget;

		public bool showTrayIfEmpty;

		public double gridYAxisWidth = 0.07;
		public double gridXAxisHeight = 0.11;
		public double viewMarginTop = 0.07;
		public double viewMarginRight = 0.005;
		public double viewMarginBottom = 0.01;
		public double viewMarginLeft = 0.005;

		//Axis customization
		public int xAxisTitleDisplay;
		public int yAxisTitleDisplay;
		/// <summary>
		/// Nullable, so it has three states: null, true and false.
		/// </summary>
		public bool? displayMilestonesOnTop;

		public bool reverseSecondaryChartLabelOrder;

		public int cameraType;

		public string widgetSortBy = "Category";
		public bool widgetSortAsc = true;

		public ViewAspectRatioMode aspectRatioMode = ViewAspectRatioMode.UseStoryDefault;
		public string aspectRatio;

		public bool scrollableWall;
		public float wallScrollX;
		public float wallScrollY;
		public float wallScrollZ;

		public bool dragItemsEnabled;
		public bool createRelationships;

		public string quickEditFields;

		public string selectedLabelForRelationshipColor;
		public string selectedLabelForRelationshipThickness;

		/// <summary>
		/// Nullable: null after construction, -1 after InitWithValues.
		/// </summary>
		public int? itemShape;

		public bool passAllWidgetAttributes;

		public bool? sideViewIsPinned;
		public bool sideViewIsLocked;
		public string sideViewGuide;

		public bool sizeableItems;

		public RelationshipStyle relationshipStyle;

		public RelationshipAnimationLevel? relationshipAnimationLevel;

		public string listGroupBy;

		public bool reverseYAxis;
	}

	/// <summary>
	/// The constructor does nothing, so every list in a new ItemFilter is null and every number 0
	/// until InitWithValues runs.
	/// </summary>
	public class ItemFilter
	{
		public ItemFilter()
		{

		}

		/// <summary>
		/// Creates fresh lists and sets the date windows to 0 and 1. lastEditedStartFilter and
		/// lastEditedEndFilter are not assigned here and remain 0, unlike the other end bounds,
		/// which become 1.
		/// </summary>
		public void InitWithValues()
		{
			strFilterText = "";
			excludePublished = true;
			excludeStaged = false;
			hiddenCategories = new List<Guid>();
			hiddenSubCategories = new List<Guid>();
			includeNewCategories = true;
			visibleCategories = new List<Guid>();
			visibleSubCategories = new List<Guid>();
			hiddenOwners = new List<string>();
			selectedTagsGUID = new List<Guid>();
			// This filter combines its conditions with AND by default and starts with the negation
			// flag off.
			filterLogicAND = true;
			filterLogicNot = false;
			startTimeFilter = 0;
			endTimeFilter = 1;
			dateCreatedStartFilter = 0;
			dateCreatedEndFilter = 1;
			endDateStartFilter = 0;
			endDateEndFilter = 1;
			attributesThresholds = new List<AttributeFilterLite>();
			calculatedValuesThresholds = new List<CalculatedValueFilterLite>();
			hiddenItemTypes = new List<string>();
			hiddenSourceStories = new List<string>();
		}

		public string strFilterText;
		public bool excludePublished;
		public bool excludeStaged;
		public List<Guid> hiddenCategories;
		public List<Guid> hiddenSubCategories;
		public bool includeNewCategories;
		public List<Guid> visibleCategories;
		public List<Guid> visibleSubCategories;
		public List<string> hiddenOwners;
		public List<Guid> selectedTagsGUID;
		public bool filterLogicAND;
		public bool filterLogicNot;
		public double startTimeFilter;
		public double endTimeFilter;
		public double dateCreatedStartFilter;
		public double dateCreatedEndFilter;
        public double lastEditedStartFilter;
        public double lastEditedEndFilter;
        public double endDateStartFilter;
		public double endDateEndFilter;
		public List<AttributeFilterLite> attributesThresholds;
		public List<CalculatedValueFilterLite> calculatedValuesThresholds;
		public List<string> hiddenItemTypes;
		public List<string> hiddenSourceStories;
	}

	/// <summary>
	/// Filters one attribute by a value range as ratios or absolute bounds, by included or excluded
	/// labels, and by text matching flags.
	/// </summary>
	public class AttributeFilterLite
	{
		/// <summary>
		/// Fills every list with an empty instance and sets the range to 0 and 1. Filters built
		/// this way can be passed to IsSame without null list errors.
		/// </summary>
		public AttributeFilterLite(Guid attID)
		{
			LowerValueRatio = 0;
			UpperValueRatio = 1;
			AbsoluteLowerValue = null;
			AbsoluteUpperValue = null;
			ExcludeLabels = new List<Guid>();
			IncludeNewLabels = true;
			IncludedLabels = new List<Guid>();
			AttributeID = attID;
			IncludeNulls = true;
			TextLabels = "";
			ExcludeWBSLabels = new List<string>();
			IncludeWBSLabels = new List<string>();
			Contains = true;
			StartsWith = false;
			EndsWith = false;
		}

		/// <summary>
		/// Sets only IncludeNewLabels. Its lists stay null, and both ratios are 0, so it needs
		/// filling in before IsSame is called on it or with it.
		/// </summary>
		public AttributeFilterLite()
		{
			IncludeNewLabels = true;
		}

		/// <summary>
		/// Compares scalars with exact equality and returns false at the first mismatch. Label
		/// lists are compared with a one-way subset test in either direction, not set equality. For
		/// example, ExcludeLabels {A} against {A, B} passes because every element of the first is
		/// in the second, while {A, C} against {A, B} fails. An empty list is a subset of any list,
		/// so it matches anything. Duplicates make no difference because only Contains is used.
		/// </summary>
		public bool IsSame( AttributeFilterLite filter )
		{
			// Double comparison with !=, so a NaN ratio makes IsSame return false even when
			// compared with itself.
			if (LowerValueRatio != filter.LowerValueRatio) return false;
			if (UpperValueRatio != filter.UpperValueRatio) return false;
			// Nullable comparison: null equals null, but null and 0 differ. So a filter with no
			// absolute bound does not match one whose bound is 0.
			if (AbsoluteLowerValue != filter.AbsoluteLowerValue) return false;
			if (AbsoluteUpperValue != filter.AbsoluteUpperValue) return false;
			if (AttributeID != filter.AttributeID) return false;
			if (IncludeNewLabels != filter.IncludeNewLabels) return false;
			// IncludeNewLabels is already known to be equal on both sides. If it is true, only
			// ExcludeLabels is compared and IncludedLabels is ignored; if it is false, the
			// reverse.
			if (IncludeNewLabels ?
					( 
						 !(ExcludeLabels.All(l => filter.ExcludeLabels.Contains(l)) || filter.ExcludeLabels.All(l => ExcludeLabels.Contains(l)))
					) :
					( 
						 !(IncludedLabels.All(l => filter.IncludedLabels.Contains(l)) || filter.IncludedLabels.All(l => IncludedLabels.Contains(l)))
					)
				)  return false;
			if (IncludeNulls != filter.IncludeNulls) return false;
			// Ordinal, case-sensitive string equality, under which null and "" are different.
			if (TextLabels != filter.TextLabels) return false;
			// The WBS label lists are always compared, whatever IncludeNewLabels holds, using the
			// same either-way subset rule.
			if (!(ExcludeWBSLabels.All(l => filter.ExcludeWBSLabels.Contains(l)) || filter.ExcludeWBSLabels.All(l => ExcludeWBSLabels.Contains(l)))) return false;
			if (!(IncludeWBSLabels.All(l => filter.IncludeWBSLabels.Contains(l)) || filter.IncludeWBSLabels.All(l => IncludeWBSLabels.Contains(l)))) return false;
			// The three match-mode flags must agree exactly. The ID constructor's default is
			// Contains only.
			if (Contains != filter.Contains) return false;
			if (StartsWith != filter.StartsWith) return false;
			if (EndsWith != filter.EndsWith) return false;
			return true;
		}

		public double LowerValueRatio;
		public double UpperValueRatio;
		/// <summary>
		/// Absolute bounds are nullable; the ID constructor sets both to null.
		/// </summary>
		public double? AbsoluteLowerValue;
		public double? AbsoluteUpperValue;
		public List<System.Guid> ExcludeLabels;
		public bool IncludeNewLabels;
		public List<System.Guid> IncludedLabels;
		public System.Guid AttributeID;
        public bool IncludeNulls;
		public string TextLabels;
		public List<string> ExcludeWBSLabels;
		public List<string> IncludeWBSLabels;
		public bool Contains;
		public bool StartsWith;
		public bool EndsWith;
                
	}

    /// <summary>
    /// Has the same shape and comparison rules as AttributeFilterLite, but is keyed by
    /// CalculatedValueID and has no absolute bounds.
    /// </summary>
    public class CalculatedValueFilterLite
    {
        /// <summary>
        /// Like AttributeFilterLite's ID constructor, this gives every list an empty instance so
        /// IsSame can run on it.
        /// </summary>
        public CalculatedValueFilterLite(Guid calcID)
        {
            LowerValueRatio = 0;
            UpperValueRatio = 1;
            ExcludeLabels = new List<System.Guid>();
            IncludeNewLabels = true;
            IncludedLabels = new List<System.Guid>();
            CalculatedValueID = calcID;
            IncludeNulls = true;
            TextLabels = "";
			ExcludeWBSLabels = new List<string>();
			IncludeWBSLabels = new List<string>();
			Contains = true;
			StartsWith = false;
			EndsWith = false;
        }
        /// <summary>
        /// Leaves all lists null and both ratios 0; IsSame on such a filter throws when it reaches
        /// the label lists.
        /// </summary>
        public CalculatedValueFilterLite()
        {
            IncludeNewLabels = true;
        }
        
        /// <summary>
        /// Checks the ratios, the ID and IncludeNewLabels exactly. Only the label list chosen by
        /// IncludeNewLabels is compared, by the subset rule, followed by the WBS lists and match
        /// flags. For example, two filters with IncludeNewLabels false, IncludedLabels {} and {X},
        /// and all else equal return true, because the empty list is a subset of {X}.
        /// </summary>
        public bool IsSame(CalculatedValueFilterLite filter)
        {
            if (LowerValueRatio != filter.LowerValueRatio) return false;
            if (UpperValueRatio != filter.UpperValueRatio) return false;
            if (CalculatedValueID != filter.CalculatedValueID) return false;
            if (IncludeNewLabels != filter.IncludeNewLabels) return false;
            if (IncludeNewLabels ?
                    (
                         !(ExcludeLabels.All(l => filter.ExcludeLabels.Contains(l)) || filter.ExcludeLabels.All(l => ExcludeLabels.Contains(l)))
                    ) :
                    (
                         !(IncludedLabels.All(l => filter.IncludedLabels.Contains(l)) || filter.IncludedLabels.All(l => IncludedLabels.Contains(l)))
                    )
                )  return false;
            if (IncludeNulls != filter.IncludeNulls) return false;
            // Case-sensitive, as in AttributeFilterLite, so "abc" and "ABC" make the filters
            // differ.
            if (TextLabels != filter.TextLabels) return false;
			if (!(ExcludeWBSLabels.All(l => filter.ExcludeWBSLabels.Contains(l)) || filter.ExcludeWBSLabels.All(l => ExcludeWBSLabels.Contains(l)))) return false;
			if (!(IncludeWBSLabels.All(l => filter.IncludeWBSLabels.Contains(l)) || filter.IncludeWBSLabels.All(l => IncludeWBSLabels.Contains(l)))) return false;
			if (Contains != filter.Contains) return false;
			if (StartsWith != filter.StartsWith) return false;
			if (EndsWith != filter.EndsWith) return false;
			return true;
        }
        
        /// <summary>
        /// Defaults are 0 and 1 through the ID constructor, and both are 0 through the
        /// parameterless one.
        /// </summary>
        public double LowerValueRatio;
        public double UpperValueRatio;
        public List<System.Guid> ExcludeLabels;
        public bool IncludeNewLabels;
        public List<System.Guid> IncludedLabels;
        public System.Guid CalculatedValueID;
        public bool IncludeNulls;
        public string TextLabels;
		public List<string> ExcludeWBSLabels;
		public List<string> IncludeWBSLabels;
		public bool Contains;
		public bool StartsWith;
		public bool EndsWith;

	}
}
