using System;
using System.Collections.Generic;
using System.Linq;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// An item on a roadmap, with its attribute values, comments and tag allocations.
    /// </summary>
    public class Element
    {
        public Element()
        {
            // Every new Element gets a fresh ID. A loader must overwrite it to keep a stored one.
            ID = Guid.NewGuid();
            // The collections are non-null from construction, but the public setters can replace
            // them with null.
            AttributeValues = new List<AttributeValue>();
            Comments = new Comments();
            TagAllocation = new List<ElementTagAllocation>();
        }

        public Guid ID { get; set; }
        public string Name { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool IsDeleted { get; set; }
        public Category Category { get; set; }
        public Guid? SubCategoryID { get; set; }

        /// <summary>The subcategory of Category that SubCategoryID names, or null.</summary>
        public SubCategory SubCategory
        {
            // Null when either the ID or Category is missing, or when no subcategory has that ID.
            get { return SubCategoryID == null || Category == null ? null : Category.SubCategories.FirstOrDefault(s => s.ID == SubCategoryID); }
        }

        public Comments Comments { get; set; }
        public List<ElementTagAllocation> TagAllocation { get; set; }
        public List<AttributeValue> AttributeValues { get; set; }
        public int LikeVoteCount { get; set; }
        public int DislikeVoteCount { get; set; }
        public double OutcomesTotal { get; set; }

        private AttributeValue Find(ElementAttribute attribute)
        {
            // The first match wins, so a second value for the same attribute is never seen.
            return AttributeValues.FirstOrDefault(av => av.AttributeID == attribute.ID);
        }

        private AttributeValue FindOrAdd(ElementAttribute attribute)
        {
            var value = Find(attribute);
            if (value == null)
            {
                // Tied to the element's ID at this moment; changing ID later does not update it.
                value = new AttributeValue { AttributeID = attribute.ID, ElementID = ID };
                AttributeValues.Add(value);
            }
            return value;
        }

        public bool HasAttributeValue(ElementAttribute attribute)
        {
            return Find(attribute) != null;
        }

        /// <summary>The numeric value, 0 when the element has none.</summary>
        public double GetAttributeValue(ElementAttribute attribute)
        {
            var value = Find(attribute);
            // 0 also stands for no entry, so HasAttributeValue is the way to tell a stored 0 from
            // none.
            return value?.Value ?? 0;
        }

        public void SetAttributeValue(ElementAttribute attribute, double value)
        {
            // Setters add an entry when it is missing; getters never add one.
            FindOrAdd(attribute).Value = value;
        }

        /// <summary>The text value, "" when the element has none.</summary>
        public string GetTextAttributeValue(ElementAttribute attribute)
        {
            return Find(attribute)?.TextValue ?? "";
        }

        /// <summary>The text of the label the element's value points at, "" when none.</summary>
        public string GetLabelAttributeValue(ElementAttribute attribute)
        {
            var value = Find(attribute);
            // The label is looked up by ID among the attribute's own labels. A LabelID matching
            // none gives "".
            var label = value == null ? null : attribute.AttributeRangeLabels.FirstOrDefault(l => l.ID == value.LabelID);
            return label?.Label ?? "";
        }

        public DateTime? GetDateAttributeValue(ElementAttribute attribute)
        {
            return Find(attribute)?.DateValue;
        }

        public void SetDateAttributeValue(ElementAttribute attribute, DateTime value)
        {
            FindOrAdd(attribute).DateValue = value;
        }

        public void SetAttributeLabelID(ElementAttribute attribute, Guid labelId)
        {
            FindOrAdd(attribute).LabelID = labelId;
        }
    }
}
