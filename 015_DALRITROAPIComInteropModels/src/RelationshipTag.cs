using System;
using System.Linq;
using DALRITRO.Entities.Models;

namespace DALRITRO.API.ComInterop.Models
{
    /// <summary>
    /// Represents a tag tied to a Roadmap.
    /// </summary>
    public class RelationshipTag
    {
        #region Private Properties

        private readonly Entities.Models.RelationshipTag _tag = null;
        private readonly Roadmap _roadmap = null;

        #endregion

        /// <summary>
        /// Creates a new Tag based on a Entity Framework Tag Type. 
        /// </summary>
        /// <param name="tag">The Entity Framework Tag.</param>
        /// <param name="roadmap">The tags's associated Roadmap.</param>
        public RelationshipTag(Entities.Models.RelationshipTag tag, Roadmap roadmap)
        {
            _tag = tag;
            _roadmap = roadmap;
        }

        /// <summary>
        /// Gets the Tag's ID as a string.
        /// </summary>
        public string Id
        {
            get
            {
                return _tag.ID.ToString();
            }
        }

        /// <summary>
        /// Gets the type of Tag origination: local or inherited.
        /// Local indicates that the tag is contained in the Roadmap, while
        /// inherited indicates the tag is derived from a tenant-level or
        /// system-level tag.
        /// Inherited attributes are read-only and cannot be modified via the API.
        /// </summary>
        public OriginType Origin
        {
            get
            {
                // A tag is local only when its RoadmapID equals this roadmap's ID; otherwise it is
                // inherited.
                if (_tag.RoadmapID != _roadmap.ID) return OriginType.Inherited;
                return OriginType.Local;
            }
        }

        /// <summary>
        /// Gets or sets the Tag's Name.
        /// </summary>
        public string Name
        {
            // Name maps to the entity's Text field.
            get { return _tag.Text; }
            set
            {
                // Writes to inherited tags throw before anything is assigned.
                if (_tag.RoadmapID != _roadmap.ID) throw new FieldAccessException("Relationship Tag " + Name + " is inherited and read-only");


                _tag.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the Tag's Description.
        /// </summary>
        public string Description
        {
            get { return _tag.Description; }
            set
            {
                if (_tag.RoadmapID != _roadmap.ID) throw new FieldAccessException("Relationship Tag " + Name + " is inherited and read-only");


                _tag.Description = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the tag's associated group.
        /// </summary>
        public string Group
        {
            get { return _tag.Group; }
            set
            {
                // Group is a plain name string; no group entity is checked or created here.
                if (_tag.RoadmapID != _roadmap.ID) throw new FieldAccessException("Relationship Tag " + Name + " is inherited and read-only");

                _tag.Group = value;
            }
        }
    }
}
