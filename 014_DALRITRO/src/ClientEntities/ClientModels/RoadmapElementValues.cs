/*
 * Wraps one way of measuring an element, either a story attribute or a built-in property or count,
 * and answers every question a viewer asks about it. It reads the value as a number, date or text,
 * splits the range into buckets and finds an element's bucket, sorts a list of elements, and
 * writes dragged values back to an element. The kind of value and, for attributes, the attribute
 * itself are fixed by the constructor, and every member switches on them. Total starts as the
 * constructor's maximum and changes only through RecalcTotal, so bucket sizes and count-based
 * bucket numbers follow the loaded roadmap only after RecalcTotal has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALRITRO.Entities.Models;

namespace DALRITRO.ClientEntities.ClientModels
{
    /// <summary>
    /// A class to maintain numeric values assocated with elements and the roadmap being viewed
    /// </summary>
    public class RoadmapElementValues
    {
        /// <summary>
        /// Set only by the attribute constructor; members read it directly inside their
        /// ElementAttribute branches, while the Attribute property hides it for every other kind.
        /// </summary>
        private ElementAttribute attribute;  // the attribute being referenced if valuetype is Element Attribute
        /// <summary>
        /// Fixed at construction and never changed; it selects the branch in every switch below.
        /// </summary>
        private ValueType valueType;

        /// <summary>
        /// Not every member handles every kind: GetValue and SortList throw for kinds they have no
        /// case for, HasBuckets reports false and GetBucketCount falls back to the caller's
        /// category count.
        /// </summary>
        public enum ValueType
        {
            None,
            ElementAttribute,
            ElementPropertyTotalOutcomes,
            ElementRelationshipCount,
            ElementPropertyStart,
            ElementCategory,
            ElementName,
            ElementScenarioCount,
            ElementCommentCount,
            ElementLikeCount,
            ElementDislikeCount,
            ViewPosition,
            ElementCategorySubcategory,
            ElementSubcategory,
            ElementPropertyEnd
        };

        /// <summary>
        /// Total starts at the attribute's MaxValue; RecalcTotal later replaces it with the range
        /// width, or with the horizon in months for DATE attributes.
        /// </summary>
        public RoadmapElementValues(ElementAttribute att)
        {
            valueType = ValueType.ElementAttribute;
            attribute = att;
            Name = att.Name;
            Description = att.Description;
            Total = att.MaxValue;
        }

        /// <summary>
        /// Leaves attribute and Description unset; maxVal becomes the initial Total until
        /// RecalcTotal overrides it for the kinds it handles.
        /// </summary>
        public RoadmapElementValues(ValueType vt, string propName, double maxVal)
        {
            valueType = vt;
            Name = propName;
            Total = maxVal;
        }

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The top of the value range used to size buckets; only the constructors and RecalcTotal
        /// assign it.
        /// </summary>
        public double Total { get; private set; }

        /// <summary>
        /// Indicates whether a characteristic can be divided into sections
        /// </summary>
        public bool HasBuckets
        {
            get
            {
                // Start, end, name and view position fall to the default branch, so sequential and
                // ordering kinds report no buckets.
                switch (valueType)
                {
                    case ValueType.None:
                    case ValueType.ElementAttribute:
                    case ValueType.ElementPropertyTotalOutcomes:
                    case ValueType.ElementRelationshipCount:
                    case ValueType.ElementCategory:
                    case ValueType.ElementCategorySubcategory:
                    case ValueType.ElementSubcategory:
                    case ValueType.ElementScenarioCount:
                    case ValueType.ElementCommentCount:
                    case ValueType.ElementLikeCount:
                    case ValueType.ElementDislikeCount:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// When a characteristic can have be divided so that an element can exist in mutliple sections, this
        /// will provide the numbers of section
        /// </summary>
        public int GetBucketCount(int categoryCount)
        {
            switch (valueType)
            {
                case ValueType.None: // a dot can appear in multiple locations
                    return 1;
                case ValueType.ElementAttribute: // characteristic to check number of buckets
                    // The attribute's Type is a string code compared exactly, so a code in another
                    // case matches no branch.
                    switch (Attribute.Type)
                    {
                        case "LIST":
                            // A LIST attribute without labels still gets one bucket, so every
                            // element has somewhere to go.
                            if (Attribute.AttributeRangeLabels.Count > 0)
                            {
                                return Attribute.AttributeRangeLabels.Count;
                            }
                            else
                            {
                                return 1;
                            }
                        default:
                            // For other attribute types the label count may be zero, which gives
                            // no buckets at all.
                            return Attribute.AttributeRangeLabels.Count; ;
                    }
                case ValueType.ElementPropertyTotalOutcomes: // allow outcomes to have different total values
                    // Zero is the one fixed result here that is not a usable count, so it must not
                    // be used as a divisor.
                    return 0;// compute based on the values of the outcome total
                // One bucket for each possible count from 0 up to Total inclusive: a Total of 4
                // gives 5 buckets, for counts 0, 1, 2, 3 and 4, and a fractional Total is
                // truncated first.
                case ValueType.ElementRelationshipCount: return (int)Total + 1;
                case ValueType.ElementScenarioCount: return (int)Total + 1;
                case ValueType.ElementCommentCount: return (int)Total + 1;
                case ValueType.ElementLikeCount: return (int)Total + 1;
                case ValueType.ElementDislikeCount: return (int)Total + 1;
                // Category, subcategory and every other kind not listed use the count the caller
                // passes in.
                default: return categoryCount;
            }
        }

        /// <summary>
        /// Outcome Monetary Value Total Ranges are variable based on which outcomes are in the outcome track
        /// so the roadmap should be provided so we can recalc the max value at roadmap loading time
        /// </summary>
        public bool RecalcTotal(Roadmap roadmap)
        {
            // Only the three count kinds computed from the elements return true; the other handled
            // branches still update Total but report false.
            switch (valueType)
            {
                case ValueType.ElementPropertyStart:
                    // Horizon is in years, so a 5-year horizon gives a Total of 60 months,
                    // matching the month offsets GetValue returns for dates.
                    Total = (int)roadmap.Horizon * 12;
                    break;
                case ValueType.ElementAttribute:
                    switch (Attribute.Type)
                    {
                        case "DATE":
                            Total = (int)roadmap.Horizon * 12;
                            break;
                        default:
                            // The width of the attribute's range: a minimum of 10 and a maximum of
                            // 50 give 40, which GetAttributeBucket(Element) then divides by the
                            // bucket count.
                            Total = attribute.MaxValue - attribute.MinValue;
                            break;
                    }
                    break;

                case ValueType.ElementLikeCount:
                    // The roadmap's maximum already falls back to 0 when no element is active.
                    Total = roadmap.MaxEventLikeCount;
                    break;
                case ValueType.ElementDislikeCount:
                    Total = roadmap.MaxEventDislikeCount;
                    break;
                case ValueType.ElementRelationshipCount:
                    // The Any check is needed because Max on an empty sequence throws; with no
                    // active elements Total becomes 0, which still gives one bucket for the count
                    // 0.
                    Total = roadmap.ActiveElements.Any() ? roadmap.ActiveElements.Select(el => roadmap.ActiveRelationshipsOnElement(el)).Max() : 0;
                    return true;
                case ValueType.ElementScenarioCount:
                    Total = roadmap.ActiveElements.Any() ? roadmap.ActiveElements.Select(el => el.TagAllocation.Count).Max() : 0;
                    return true;
                case ValueType.ElementCommentCount:
                    Total = roadmap.ActiveElements.Any() ? roadmap.ActiveElements.Select(el => el.Comments.Count).Max() : 0;
                    return true;
            }
            // Kinds without a case, such as None, TotalOutcomes and the category kinds, keep their
            // current Total.
            return false;
        }

        /// <summary>
        /// A value exactly what was stored in attribute value, duration, etc.
        /// </summary>
        public string GetValueString(Roadmap roadmap, Element el)
        {
            // Text, list and date attributes return their stored form; numeric attributes and the
            // count kinds fall through to GetValue and are formatted as numbers.
            switch (valueType)
            {
                case ValueType.ElementAttribute:
                    if (Attribute.Type == "TEXT")
                    {
                        return el.GetTextAttributeValue(Attribute);
                    }
                    else if (Attribute.Type=="LIST")
                    {
                        return el.GetLabelAttributeValue(Attribute);
                    }
                    else if (Attribute.Type == "DATE")
                    {
                        var d = el.GetDateAttributeValue(Attribute);
                        // An element with no date for the attribute shows an empty string rather
                        // than a default date.
                        return d == null ? "" : d.Value.ToShortDateString();
                    }
                    else
                    {
                        // Leaves the switch so the attribute's number from GetValue is formatted
                        // below.
                        break;
                    }
                case ValueType.ElementPropertyStart: return el.Start.ToShortDateString();
                case ValueType.ElementCategory: return el.Category.Name;
                case ValueType.ElementCategorySubcategory:
                // With a subcategory the result is the category name, a dot, then the subcategory
                // name, for example "Design.UI"; without one it is the category name alone.
                case ValueType.ElementSubcategory: return el.SubCategoryID == null ? el.Category.Name : string.Format("{0}.{1}", el.Category.Name, el.SubCategory.Name);
            }
            // Kinds with no case in GetValue, such as ElementName and ViewPosition, throw here.
            return GetValue(roadmap, el).ToString();
        }

        /// <summary>
        /// is this a Characteristic listed on the Setup -> Define Story -> "Story Outcome Attribute" tab
        /// </summary>
        public bool IsSystemAttribute
        {
            get
            {
                // The kind is checked first, so the field is read only when this instance was
                // built from an attribute.
                return (valueType == ValueType.ElementAttribute && attribute.Type == "SYSTEM");
            }
        }

        public DateTime? GetDateValue(Element el)
        {
            DateTime? val=null;
            // Returns null for every count kind, for None, for non-DATE attributes and for
            // elements with no date set; it throws for the category, name and view-position kinds.
            switch (valueType)
            {
                case ValueType.ElementPropertyStart:
                    val = el.Start; 
                    break;
                case ValueType.ElementPropertyEnd:
                    val = el.End; 
                    break;
                case ValueType.ElementAttribute:
                    if (attribute.Type == "DATE")
                    {
                        DateTime? d = el.GetDateAttributeValue(attribute);
                        if (d != null)
                        {
                            val = d.Value;
                            
                        }
                    }
                    break;
                case ValueType.None:
                case ValueType.ElementPropertyTotalOutcomes:
                case ValueType.ElementRelationshipCount:
                case ValueType.ElementScenarioCount:
                case ValueType.ElementCommentCount:
                case ValueType.ElementLikeCount:
                case ValueType.ElementDislikeCount:
                    break;
                default:
                    throw new Exception("value type should be defined");
            }
            return val;
        }

        /// <summary>
        /// Returns the month value for a dot in a viewer
        /// </summary>
        public double GetValue(Roadmap roadmap, Element el)
        {
            // Dates become month offsets from StartYear; a missing attribute value or date leaves
            // the result at 0.
            double val = 0;
            switch (valueType)
            {
                case ValueType.None:
                    // With no characteristic chosen, every element measures the same constant 1.
                    val = 1; break;
                case ValueType.ElementAttribute:
                    if (attribute.Type == "DATE")
                    {
                        DateTime? d = el.GetDateAttributeValue(attribute);
                        if (d != null)
                        {
                            // The same month scale that SetValue converts back with
                            // ConvertMonthToDate, so a dragged dot and a read value agree.
                            val = Utils.ConvertDateToMonth(roadmap.StartYear, (DateTime)d);
                        }
                    }
                    else
                    {
                        double? v = el.GetAttributeValue(attribute);
                        if (v != null)
                        {
                            val = (double)v;
                        }
                    }
                    break;
                case ValueType.ElementPropertyTotalOutcomes:
                    val = el.OutcomesTotal;
                    break;
                case ValueType.ElementRelationshipCount:
                    val = roadmap.ActiveRelationshipsOnElement(el);
                    break;
                case ValueType.ElementPropertyStart:
                    val = Utils.ConvertDateToMonth(roadmap.StartYear, el.Start);
                    break;
                case ValueType.ElementPropertyEnd:
                    val = Utils.ConvertDateToMonth(roadmap.StartYear, el.End);
                    break;
                case ValueType.ElementScenarioCount:
                    val = el.TagAllocation.Count;
                    break;
                case ValueType.ElementCommentCount:
                    val = el.Comments.Count;
                    break;
                case ValueType.ElementLikeCount:
                    val = el.LikeVoteCount;
                    break;
                case ValueType.ElementDislikeCount:
                    val = el.DislikeVoteCount;
                    break;
                default:
                    throw new Exception("value type should be defined");

            }
            return val;
        }

        /// <summary>
        /// Indicates whether a value can be set by the user via tile drag and drop
        /// </summary>
        public bool IsSetable
        {
            get
            {
                // The counts, the end date, None, name and view position fall through to false
                // along with the two listed kinds.
                switch (valueType)
                {
                    case ValueType.ElementAttribute:
                        return true;
                    case ValueType.ElementPropertyStart:
                        return true;
                            
                    case ValueType.ElementCategory:
                    case ValueType.ElementCategorySubcategory:
                    case ValueType.ElementSubcategory:
                        return true;
                    case ValueType.ElementPropertyTotalOutcomes:
                    case ValueType.ElementRelationshipCount: 
                        return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Allow elements to have their values changed when a drag and drop occurs
        /// </summary>
        public void SetValue(Element el, double value, int roadmapStartYear)
        {
            // Takes a value on the same scale GetValue produces: month offsets for start and DATE
            // attributes, converted back to dates with the given start year, and raw numbers for
            // other attributes.
            switch (valueType)
            {
                case ValueType.ElementAttribute:
                    if (Attribute.Type == "DATE")
                    {
                        el.SetDateAttributeValue(attribute, Utils.ConvertMonthToDate(roadmapStartYear, value));
                    }
                    else
                    {
                        el.SetAttributeValue(attribute, value);
                    }
                    break;
                case ValueType.None:
                    // None carries no stored value, so a drop changes nothing.
                    return;
                case ValueType.ElementPropertyStart:
                    el.Start = Utils.ConvertMonthToDate(roadmapStartYear, value);
                    break;
                // Every other kind, including the category kinds, throws here.
                default: throw new Exception("setvalue type is undefined");
            }
        }

        public void SetLabel(Element el, int value)
        {
            // Takes a label index, the same index GetAttributeBucket(Element) returns for LIST
            // attributes; negative or out-of-range indexes and non-LIST kinds leave the element
            // unchanged.
            if (value < 0)
            {
                return;
            }

            if (valueType == ValueType.ElementAttribute)
            {
                if (Attribute.Type == "LIST")
                {
                    if (Attribute.AttributeRangeLabels.Count > value)
                    {
                        // The index selects a label, but the element stores the label's ID, so
                        // later reordering of labels changes the index an element reports, not its
                        // label.
                        Guid id = Attribute.AttributeRangeLabels[value].ID;
                        el.SetAttributeLabelID(attribute, id);
                    }
                }

            }
        }

        /// <summary>
        /// If an attribute, this is used to provide label text, such as Featured
        /// </summary>
        public string GetAttributeLookupText(double v)
        {
            if (valueType == ValueType.ElementAttribute)
            {
                return attribute.AttributeRangeLabelsClient.GetLabel(v);
            }
            // Every kind other than an attribute gets an empty label.
            return "";

        }

        /// <summary>
        /// Indicates which section an outcome should be placed in
        /// </summary>
        public int GetOutcomeTotalsBucket(double v, int bucketCount, Roadmap roadmap, Element el)
        {
            if (valueType == ValueType.ElementPropertyTotalOutcomes)
            {
                // Buckets split 0 to Total into equal widths: a Total of 100 and 4 buckets give a
                // width of 25, so 60 lands in bucket 2; a value equal to Total gives bucketCount,
                // one past the last bucket.
                double incr = Total / bucketCount;
                return (int)(v / incr);
            }
            // Every other kind answers bucket 1.
            return 1;
        }

        /// <summary>
        /// Given a characteristic value, come up with a value that could used for insertion into a list, such as which category
        /// </summary>
        public int GetAttributeBucket(double v, int bucketCount)
        {
            if (valueType == ValueType.ElementAttribute)
            {
                // Measures from zero up to MaxValue, ignoring MinValue: a maximum of 10 and 5
                // buckets give a width of 2, so 7 lands in bucket 3.
                double incr = attribute.MaxValue / bucketCount;
                return (int)(v / incr);
            }
            // Non-attribute kinds get bucket 1 here but bucket 0 from the Element overload.
            return 1;
        }

        /// <summary>
        /// Given an element, friendly label, event count value that is used to insert the specific dot into a bucket which may be a category
        /// </summary>
        public int GetAttributeBucket(Element el, int bucketCount)
        {
            if (valueType == ValueType.ElementAttribute)
            {
                if (Attribute.Type == "LIST")
                {
                    // Uses the element's first stored value for this attribute, then finds the
                    // label whose ID it holds.
                    AttributeValue attrValue = (from av in el.AttributeValues where av.AttributeID == Attribute.ID select av).FirstOrDefault();
                    if (attrValue != null)
                    {
                        AttributeRangeLabel label = (from l in Attribute.AttributeRangeLabels where attrValue.LabelID == l.ID select l).FirstOrDefault();
                        if (label != null)
                        {
                            // The bucket is the label's position in the attribute's label list.
                            return Attribute.AttributeRangeLabels.IndexOf(label);
                        }
                    }

                }
                else
                {

                    // Measures from MinValue: a range of 20 to 100 and 4 buckets give a width of
                    // 20, so 65 gives 45 / 20 and lands in bucket 2; a value at the maximum gives
                    // bucketCount.
                    double val = el.GetAttributeValue(Attribute) - attribute.MinValue;
                    double incr = (attribute.MaxValue - attribute.MinValue) / bucketCount;
                    return (int)(val / incr);
                }
            }
            // Non-attribute kinds, and LIST elements with no value or a label ID not in the list,
            // all land in bucket 0.
            return 0;

        }

        /// <summary>
        /// If an element attribute, returns a value, else returns null
        /// </summary>
        public ElementAttribute Attribute
        {
            get
            {
                // Every other kind sees null, even where the field holds an attribute.
                if (valueType == ValueType.ElementAttribute)
                {
                    return attribute;
                }
                return null;
            }
        }


        public List<Element> SortList(Roadmap roadmap, Elements listToSort, bool reverse, bool groupByCategory)
        {
            List<Element> sublist;
            // Each branch sorts ascending; OrderBy is stable, so ties keep their input order.
            switch (valueType)
            {
                case ValueType.ElementName:
                    sublist = listToSort.OrderBy(e => e.Name).ToList<Element>(); ;
                    break;
                case ValueType.ElementPropertyStart:
                    sublist = listToSort.OrderBy(e => e.Start).ToList<Element>(); ;
                    break;
                case ValueType.ElementAttribute:
                    if (Attribute != null && Attribute.Type == "DATE")
                    {
                        // false sorts before true, so elements with no value for the attribute
                        // come first, followed by the rest in date order.
                        sublist = listToSort.OrderBy(e => e.HasAttributeValue(Attribute)).ThenBy(e => e.GetDateAttributeValue(attribute)).ToList<Element>(); ;
                    }
                    else
                    {
                        sublist = listToSort.OrderBy(e => e.HasAttributeValue(Attribute)).ThenBy(e => e.GetAttributeValue(attribute)).ToList<Element>();
                    }
                    break;
                case ValueType.ElementPropertyTotalOutcomes:
                    sublist = listToSort.OrderBy(e => e.OutcomesTotal).ToList<Element>();
                    break;
                case ValueType.ElementRelationshipCount:
                    // Each comparison key is computed with ActiveRelationshipsOnElement, so
                    // deleted partners are not counted.
                    sublist = listToSort.OrderBy(e => GetValue(roadmap, e)).ToList<Element>();
                    break;
                case ValueType.ElementScenarioCount:
                    sublist = listToSort.OrderBy(e => e.TagAllocation.Count).ToList<Element>();
                    break;
                case ValueType.ElementCommentCount:
                    sublist = listToSort.OrderBy(e => e.Comments.Count).ToList<Element>();
                    break;
                case ValueType.ElementLikeCount:
                    sublist = listToSort.OrderBy(e => e.LikeVoteCount).ToList<Element>();
                    break;
                case ValueType.ElementDislikeCount:
                    sublist = listToSort.OrderBy(e => e.DislikeVoteCount).ToList<Element>();
                    break;
                case ValueType.ViewPosition:
                    // Keeps the order the list already has, as a copy.
                    sublist = listToSort.ToList<Element>();
                    break;
                default:
                    // None, the end date and the category kinds have no sort, so they throw.
                    throw new Exception("Sort Order is undefined");

            }
            if (reverse)
            {
                // Reversing after the sort also moves the elements without an attribute value from
                // the front to the end.
                sublist.Reverse();
            }
            // Rebuilds the list in the order of roadmap.Categories, keeping the sorted order
            // within each category.
            if (groupByCategory)
            {
                int catCount = roadmap.Categories.Count;
                List<Element> list = new List<Element>();
                var q = sublist.GroupBy(g => g.Category.OrderTicks).ToList();
                for (int i = 0; i < catCount; i++)
                {
                    foreach (IGrouping<long, Element> g in q)
                    {
                        foreach (Element item in g)
                        {
                            // Categories are matched by OrderTicks: an element whose category's
                            // OrderTicks matches no roadmap category is left out, and two
                            // categories sharing OrderTicks would add their elements twice.
                            if (item.Category.OrderTicks == roadmap.Categories[i].OrderTicks)
                            {
                                list.Add(item);
                            }
                        }
                    }
                }
                return list;
            }
            return sublist;
        }

        public ValueType Type
        {
            get
            {
                return valueType;
            }
        }
    }
}
