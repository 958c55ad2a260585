using System;
using System.Linq;
using System.Runtime.InteropServices;
using DALRITRO.Entities.Models;
using Entity = DALRITRO.Entities.Models.SubCategory;

namespace DALRITRO.API.ComInterop.Models
{
    /// <summary>
    /// A second-level user-defined organizational model for elements in the roadmap.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class SubCategory
    {
        #region Private Properties
        /// <summary>
        /// Wrapped entity; setters write to it directly.
        /// </summary>
        private readonly Entity _subcategory = null;
        /// <summary>
        /// Needed for the origin check; Origin and the setters dereference it.
        /// </summary>
        private readonly Roadmap _roadmap = null;
        #endregion

        /// <summary>
        /// Creates a new Subcategory based on a Entity Framework SubCategory type.
        /// </summary>
        /// <param name="subcategory">The Entity Framework Category.</param>
        /// <param name="roadmap">The associated Roadmap.</param>
        public SubCategory(Entity subcategory, Roadmap roadmap)
        {
            _subcategory = subcategory;
            _roadmap = roadmap;
        }

        /// <summary>
        /// Returns the unique ID as a string.
        /// </summary>
        public string Id
        {
            get { return _subcategory.ID.ToString(); }
        }

        /// <summary>
        /// Gets the type of subcategory origination: local or inherited.
        /// Local indicates that the subcategory is contained in the Roadmap, while
        /// inherited indicates the subcategory is derived from a tenant-level or
        /// system-level attribute.
        /// Inherited subcategories are read-only and cannot be modified via the API.
        /// </summary>
        public OriginType Origin
        {
            get
            {
                // Local only when the subcategory's RoadmapID equals this roadmap's ID.
                if (_subcategory.RoadmapID != _roadmap.ID) return OriginType.Inherited;
                return OriginType.Local;
            }
        }

        /// <summary>
        ///  Gets or sets the subcategory's name.
        /// </summary>
        public string Name
        {
            get { return _subcategory.Name; }
            set
            {
                // Writes to inherited subcategories throw before any change is made.
                if (_subcategory.RoadmapID != _roadmap.ID) throw new FieldAccessException("SubCategory " + Name + " is inherited and read-only");


                _subcategory.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets the subcategory's description.
        /// </summary>
        public string Description
        {
            get { return _subcategory.Description; }
            set
            {
                if (_subcategory.RoadmapID != _roadmap.ID) throw new FieldAccessException("SubCategory " + Name + " is inherited and read-only");


                _subcategory.Description = value;
            }
        }
    }
}
