using System;
using System.Linq;
using DALRITRO.Entities.Models;

namespace DALRITRO.API.ComInterop.Models
{
    /// <summary>
    /// Represents an attribute tied to a Roadmap.
    /// </summary>
    public class Attribute
    {
        #region Private Properties

        /// <summary>
        /// Wrapped entity; every getter and setter reads or writes it directly, so edits land on
        /// the tracked object.
        /// </summary>
        private readonly ElementAttribute _attribute = null;
        /// <summary>
        /// May be null because the constructor defaults it; Origin and every setter dereference it
        /// and then throw NullReferenceException.
        /// </summary>
        private readonly Roadmap _roadmap = null;

        #endregion

        /// <summary>
        /// Creates a new Attribute based on a Entity Framework Attribute Type. 
        /// </summary>
        /// <param name="elementAttribute">The Entity Framework attribute.</param>
        /// <param name="rm">The attribute's associated Roadmap.</param>
        public Attribute(ElementAttribute elementAttribute, Roadmap rm = null)
        {
            _attribute = elementAttribute;
            _roadmap = rm;
        }

        /// <summary>
        /// Returns the underlying Entity Framework Attribute object.
        /// </summary>
        public ElementAttribute AsElementAttribute
        {
            get { return _attribute; }
        }

        /// <summary>
        /// Gets the Attribute's ID as a string.
        /// </summary>
        public string Id
        {
            get
            {
                return _attribute.ID.ToString();
            }
        }

        /// <summary>
        /// Gets the type of Attribute origination: local or inherited.
        /// Local indicates that the attribute is contained in the Roadmap, while
        /// inherited indicates the attribute is derived from a tenant-level or
        /// system-level attribute.
        /// Inherited attributes are read-only and cannot be modified via the API.
        /// </summary>
        public OriginType Origin
        {
            get
            {
                // An attribute is local only when its RoadmapID equals this roadmap's ID; any
                // other owner counts as inherited.
                if (_attribute.RoadmapID != _roadmap.ID) return OriginType.Inherited;
                return OriginType.Local;
            }
        }

        /// <summary>
        /// Gets or sets the Attribute's Name.
        /// </summary>
        public string Name
        {
            get { return _attribute.Name; }
            set
            {
                // Inherited attributes reject every write before anything is assigned, so a failed
                // set leaves the entity unchanged.
                if (_attribute.RoadmapID != _roadmap.ID) throw new FieldAccessException("Attribute " + Name + " is inherited and read-only");


                _attribute.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets the Attribute's Description.
        /// </summary>
        public string Description
        {
            get { return _attribute.Description; }
            set
            {
                if (_attribute.RoadmapID != _roadmap.ID) throw new FieldAccessException("Attribute " + Name + " is inherited and read-only");


                _attribute.Description = value;
            }
        }

        /// <summary>
        /// Gets or sets whether or not the Attribute is in use.
        /// </summary>
        public bool InUse
        {
            get { return _attribute.InUse; }
            set
            {
                if (_attribute.RoadmapID != _roadmap.ID) throw new FieldAccessException("Attribute " + Name + " is inherited and read-only");


                _attribute.InUse = value;
            }
        }

        /// <summary>
        /// Gets or sets the Attribute's Max value.
        /// </summary>
        /// <remarks>
        /// The user may set a value outside the normal min/max range of the attribute
        /// to indicate that the value does not contribute to the average color rendered for
        /// elements.
        /// 
        /// For example, a try status of "not tried" might be represented with a value 
        /// equal to (min - 1) or (max + 1). This ensures elements set to "not tried"
        /// will remain fully transparenet in color, as a null value for this attribute
        /// would suggest.
        /// </remarks>
        public double MaxValue
        {
            get { return _attribute.MaxValue; }
            set
            {
                if (_attribute.RoadmapID != _roadmap.ID) throw new FieldAccessException("Attribute " + Name + " is inherited and read-only");


                _attribute.MaxValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the Attribute's Min value.
        /// </summary>
        public double MinValue
        {
            get { return _attribute.MinValue; }
            set
            {
                if (_attribute.RoadmapID != _roadmap.ID) throw new FieldAccessException("Attribute " + Name + " is inherited and read-only");


                _attribute.MinValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the Attribute's Prefix.
        /// </summary>
        public string Prefix
        {
            get { return _attribute.Prefix; }
            set
            {
                if (_attribute.RoadmapID != _roadmap.ID) throw new FieldAccessException("Attribute " + Name + " is inherited and read-only");


                // The value is stored only for CUSTOM attributes; for any other type the
                // assignment is silently ignored with no error.
                if (_attribute.Type == "CUSTOM") _attribute.Prefix = value;
            }
        }

        /// <summary>
        /// Gets or sets the Attribute's Suffix.
        /// </summary>
        public string Suffix
        {
            get { return _attribute.Suffix; }
            set
            {
                if (_attribute.RoadmapID != _roadmap.ID) throw new FieldAccessException("Attribute " + Name + " is inherited and read-only");


                // As with Prefix, only CUSTOM attributes keep the suffix; other types drop the
                // value without raising.
                if (_attribute.Type == "CUSTOM") _attribute.Suffix = value;
            }
        }

        /// <summary>
        /// An enumerated attribute type.
        /// </summary>
        public enum AttributeType
        {
            /// <summary>The attribute will store numeric values.</summary>
            Numeric,
            /// <summary>The attribute will store text values with optional predefined values.</summary>
            List,
            /// <summary>The attribute will store text values.</summary>
            Text,
            /// <summary>The attribute will store date values.</summary>
            Date,
            /// <summary>The attribute will store location values.</summary>
            Location,
            /// <summary>The attribute will store element "walls."</summary>
            Wall
        }

        /// <summary>
        /// Gets the corresponding String value for an AttributeType /enum.
        /// </summary>
        /// <param name="type">An enumerated AttributeType identifier.</param>
        /// <returns>The String value for the enumeration.</returns>
        public static String GetInternalType(AttributeType type)
        {
            // Numeric maps to CUSTOM through the default branch, and so does any undefined enum
            // value cast from an integer.
            switch (type)
            {
                case AttributeType.List:
                    return "LIST";
                case AttributeType.Text:
                    return "TEXT";
                case AttributeType.Date:
                    return "DATE";
                case AttributeType.Location:
                    return "LOCATION";
                case AttributeType.Wall:
                    return "WALL";
                default:
                    return "CUSTOM";
            }
        }

        /// <summary>
        /// Gets the String identifier for the Attribute's type.
        /// </summary>
        public string InternalType
        {
            get { return _attribute.Type; }
        }

        /// <summary>
        /// Indicates if the attribute is a user-defined attribute or a system attribute.
        /// </summary>
        public bool IsUserDefined
        {
            // Only the exact string SYSTEM counts as system-defined; comparison is case-sensitive.
            get { return (_attribute.Type != "SYSTEM"); }
        }

        /// <summary>
        /// Gets the enumerated type of the attribute.
        /// </summary>
        public AttributeType Type
        {
            get
            {
                // Reverse of GetInternalType: CUSTOM, SYSTEM and any unknown type string all read
                // back as Numeric.
                switch (_attribute.Type)
                {
                    case "LIST":
                        return AttributeType.List;
                    case "TEXT":
                        return AttributeType.Text;
                    case "DATE":
                        return AttributeType.Date;
                    case "LOCATION":
                        return AttributeType.Location;
                    case "WALL":
                        return AttributeType.Wall;
                    default:
                        return AttributeType.Numeric;
                }
            }
        }

        /// <summary>
        /// Gets a list of the associated attribute labels for the attribute.
        /// </summary>
        public AttributeLabel[] Labels
        {
            get
            {
                // Sized from Count before the loop, so the collection must not change while it is
                // being enumerated.
                var _setArray = new AttributeLabel[_attribute.AttributeRangeLabels.Count];
                var i = 0;


                foreach (var lbl in _attribute.AttributeRangeLabels)
                    _setArray.SetValue(new AttributeLabel(lbl,_roadmap), i++);


                return _setArray;
            }
        }

        /// <summary>
        /// Gets an attribute label by its associated value.
        /// </summary>
        /// <param name="value">The value to compare.</param>
        /// <returns>The label associated with the provided value, if found.</returns>
        public AttributeLabel Label_FindByVal(double value)
        {
            // Ranges are half-open, Start inclusive and End exclusive: with Start 1 and End 2, the
            // value 1.0 matches and 2.0 does not. The first match in collection order wins.
            var lbl = _attribute.AttributeRangeLabels.FirstOrDefault(l => (l.Start <= value && l.End > value));
            if (lbl != null) return new AttributeLabel(lbl,_roadmap);

            return null;
        }

        /// <summary>
        /// Gets an attribute label by its associated text value.
        /// </summary>
        /// <param name="text">The text to compare.</param>
        /// <returns>The label associated with the provided text value, if found.</returns>
        public AttributeLabel Labels_Find(string text)
        {
            // Exact, case-sensitive match; with duplicate texts the first label in collection
            // order is returned.
            var result = _attribute.AttributeRangeLabels.FirstOrDefault(l => l.Label == (text));
            if (result != null) return new AttributeLabel(result,_roadmap);

            return null;
        }

        /// <summary>
        /// Add an attribute label to the attribute
        /// </summary>
        /// <param name="text">The label to add to the attribute.</param>
        /// <param name="color">The representation color for the label.</param>
        /// <returns>The newly-created AttributeLabel object.</returns>
        public AttributeLabel Labels_Add(string text, byte[] color = null )
        {
            if (_attribute.RoadmapID != _roadmap.ID) throw new FieldAccessException("Attribute " + Name + " is inherited and read-only");

            // Only a 4-byte array is taken as ARGB; null or any other length adds the label
            // without a color rather than failing.
            if(color!=null && color.Length == 4) return Labels_Add(text,color[0],color[1],color[2],color[3]);
            return Labels_Add(text, null, null, null, null);
        }

        /// <summary>
        /// Add an attribute label to the attribute.
        /// </summary>
        /// <param name="text">The label to add to the attribute.</param>
        /// <param name="colorA">The alpha representation color for the label.</param>
        /// <param name="colorR">The red representation color for the label.</param>
        /// <param name="colorG">The green representation color for the label.</param>
        /// <param name="colorB">The blue representation color for the label.</param>
        /// <returns>The newly-created AttributeLabel object.</returns>
        public AttributeLabel Labels_Add(string text, byte? colorA, byte? colorR, byte? colorG, byte? colorB)
        {
            if (_attribute.RoadmapID != _roadmap.ID) throw new FieldAccessException("Attribute " + Name + " is inherited and read-only");


            // Adding an existing text returns the existing label unchanged, and the new color is
            // ignored.
            var lbl = Labels_Find(text);
            if (lbl != null) return (lbl);


            var item = new AttributeRangeLabel {Label = text};


            // A color is set only when all four channels are supplied; any null channel leaves
            // Color unset.
            if (colorA!=null && colorR!=null && colorG!=null && colorB!=null)
            {
                if (item.Color == null) item.Color = new byte[4];
                item.Color[0] = colorA.Value;
                item.Color[1] = colorR.Value;
                item.Color[2] = colorG.Value;
                item.Color[3] = colorB.Value;
            }

            // Only LIST labels get a fresh ID here; for other types the ID stays at whatever the
            // entity's default is.
            if (_attribute.Type == "LIST")
                item.ID = Guid.NewGuid();

            _attribute.AttributeRangeLabels.Add(item);

            return new AttributeLabel(item,_roadmap);
        }

        /// <summary>
        /// Delete an attribute label.
        /// </summary>
        /// <param name="text">The label to delete from the attribute.</param>
        public void Labels_Delete(string text)
        {
            if (_attribute.RoadmapID != _roadmap.ID) throw new FieldAccessException("Attribute " + Name + " is inherited and read-only");


            var item = _attribute.AttributeRangeLabels.FirstOrDefault(l => l.Label == (text));
            if (item == null) return;

            // Element values that point to this label are removed first so no value references a
            // label that no longer exists. Each element loses at most one matching value.
            foreach (var element in _roadmap.AllElements)
            {
                var avalue = element.AttributeValues.FirstOrDefault(av => av.LabelID == item.ID);
                if (avalue != null) element.AttributeValues.Remove(avalue);
            }
            // A missing text returns earlier, so deleting an unknown label is a no-op.
            _attribute.AttributeRangeLabels.Remove(item);
        }

    }
}
