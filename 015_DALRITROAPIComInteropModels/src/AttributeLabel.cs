using System;
using DALRITRO.Entities.Models;

namespace DALRITRO.API.ComInterop.Models
{
    /// <summary>
    /// Represents a value-label pairing associated with an attribute.
    /// </summary>
    public class AttributeLabel
    {
        #region Private Properties

        private readonly AttributeRangeLabel _label = null;
        private readonly Roadmap _roadmap = null;

        #endregion 

        /// <summary>
        /// Creates a new AttributeLabel based on a AttributeRangeLabel Type from the Entity Framework.
        /// </summary>
        /// <param name="label">The associated AttributeRangeLabel from the Entity Framework.</param>
        /// <param name="roadmap">The Roadmap to which the attribute is tied.</param>
        public AttributeLabel(AttributeRangeLabel label, Roadmap roadmap)
        {
            _label = label;
            _roadmap = roadmap;
        }

        /// <summary>
        /// Returns the attribute-label pair's unique ID.
        /// </summary>
        public string Id
        {
            get
            {
                return _label.ID.ToString();
            }
        }

        /// <summary>
        /// Gets the type of Attribute Label origination: local or inherited.
        /// Local indicates that the attribute is contained in the Roadmap, while
        /// inherited indicates the attribute is derived from a tenant-level or
        /// system-level attribute.
        /// Inherited attributes are read-only and cannot be modified via the API.
        /// </summary>
        public OriginType Origin
        {
            get
            {
                // Origin follows the owning attribute through Parent, so a label is inherited
                // whenever its attribute is.
                if (_label.Parent.Attribute.RoadmapID != _roadmap.ID) return OriginType.Inherited;
                return OriginType.Local;
            }
        }

        /// <summary>
        /// Returns the text description of the label.
        /// </summary>
        public string Text
        {
            get { return _label.Label; }
            set
            {
                // Inherited labels are read-only; the check runs before the text changes.
                if (_label.Parent.Attribute.RoadmapID != _roadmap.ID) throw new FieldAccessException("Label " + Text + " is inherited and read-only");

                _label.Label = value;
            }
        }

        /// <summary>
        /// Gets or sets the label's representation color
        /// </summary>
        public byte[] Color
        {
            get { return _label.Color; }
            set
            {
                if (_label.Parent.Attribute.RoadmapID != _roadmap.ID) throw new FieldAccessException("Label " + Text + " is inherited and read-only");

                // The allocated array is replaced at once by value, so the stored color is
                // whatever array the caller passed, null included.
                if (_label.Color == null) _label.Color = new byte[4];
                _label.Color = value;
            }
        }

        /// <summary>
        /// Gets the lower value for the range represented by this label.
        /// </summary>
        public double LowerValue
        {
            // LowerValue and UpperValue bound a half-open range, as used by Label_FindByVal.
            get { return _label.Start; }
        }

        /// <summary>
        /// Gets the upper value for the range represented by this label.
        /// </summary>
        public double UpperValue
        {
            get { return _label.End; }
        }

        /// <summary>
        /// Gets the numeric value associated with this label.
        /// </summary>
        public double Value
        {
            get { return _label.Value; }
        }
    }
}
