using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using DALRITRO.Entities.Models;
using Entity = DALRITRO.Entities.Models.Category;

namespace DALRITRO.API.ComInterop.Models
{
    /// <summary>
    /// A user-defined organizational model for elements in the roadmap.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class Category
    {
        #region Private Properties

        private readonly Entity _category = null;
        private readonly Roadmap _roadmap = null;

        #endregion
        
        /// <summary>
        /// Creates a new Category based on a Entity Framework Category type.
        /// </summary>
        /// <param name="category">The Entity Framework Category.</param>
        /// <param name="roadmap">The associated Roadmap.</param>
        public Category(Entity category, Roadmap roadmap)
        {
            _category = category;
            _roadmap = roadmap;
        }


        /// <summary>
        /// Returns the unique ID as a string.
        /// </summary>
        public string Id
        {
            get { return _category.ID.ToString(); }
        }

        /// <summary>
        /// Gets the type of category origination: local or inherited.
        /// Local indicates that the category is contained in the Roadmap, while
        /// inherited indicates the category is derived from a tenant-level or
        /// system-level attribute.
        /// Inherited categories are read-only and cannot be modified via the API.
        /// </summary>
        public OriginType Origin
        {
            get
            {
                // A category is local only when its RoadmapID matches this roadmap's ID.
                if (_category.RoadmapID != _roadmap.ID) return OriginType.Inherited;
                return OriginType.Local;
            }
        }

        /// <summary>
        /// Gets or sets the category's name.
        /// </summary>
        public string Name
        {
            get { return _category.Name; }
            set
            {
                if (_category.RoadmapID != _roadmap.ID) throw new FieldAccessException("Category " + Name + " is inherited and read-only");

                _category.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets the category's description.
        /// </summary>
        public string Description
        {
            get { return _category.Description; }
            set
            {
                if (_category.RoadmapID != _roadmap.ID) throw new FieldAccessException("Category " + Name + " is inherited and read-only");

                _category.Description = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the category's color.
        /// </summary>
        public Color Color
        {
            // Color is stored as four bytes in A, R, G, B order; for example 255,0,128,0 reads as
            // opaque mid-green.
            get { return Color.FromArgb(_category.Color[0], _category.Color[1], _category.Color[2], _category.Color[3]); }
            set
            {
                if (_category.RoadmapID != _roadmap.ID) throw new FieldAccessException("Category " + Name + " is inherited and read-only");

                // Writes into the existing array in place, in the same A, R, G, B order the getter
                // reads.
                _category.Color[0] = value.A;
                _category.Color[1] = value.R;
                _category.Color[2] = value.G;
                _category.Color[3] = value.B;
            }
        }

        /// <summary>
        /// Indicats whether the category is in use.
        /// </summary>
        public bool InUse
        { 
            get { return _category.InUse; } 
            // Unlike the other setters, this one does no inherited check, so it also writes to
            // inherited categories.
            set { _category.InUse = value; }
        }

        /// <summary>
        /// Indicates whether the category has transparent items.
        /// </summary>
        public bool TransparentItems
        {
            get { return _category.TransparentItems; }
            set
            {
                if (_category.RoadmapID != _roadmap.ID) throw new FieldAccessException("Category " + Name + " is inherited and read-only");

                _category.TransparentItems = value;
            }
        }

        /// <summary>
        /// Collects the category's included subcategories.
        /// </summary>
        public SubCategory[] SubCategories
        {
            get
            {
                // The array is sized from Count, so the subcategory collection must stay unchanged
                // while it is copied.
                var setArray = new SubCategory[_category.SubCategories.Count];
                var i = 0;

                foreach (var categoryChild in _category.SubCategories)
                {
                    setArray.SetValue(new SubCategory(categoryChild,_roadmap), i++);
                }

                return setArray;
            }
        }

        /// <summary>
        /// Finds a subcategory by its ID.
        /// </summary>
        /// <param name="id">String version of the category's unique ID.</param>
        /// <returns>The matching subcategory, if found.</returns>
        public SubCategory SubCategory_FindById(string id)
        {
            // IDs are compared in their ToString form, so the id argument must use the same
            // format.
            var ct = _category.SubCategories.FirstOrDefault(cti => cti.ID.ToString() == id);

            return ct == null ? null : new SubCategory(ct,_roadmap);
        }

        /// <summary>
        /// Finds a subcategory by its name.
        /// </summary>
        /// <param name="name">Name of the subcategory.</param>
        /// <returns>Matching subcategory, if found.</returns>
        public SubCategory SubCategory_FindByName(string name)
        {
            var ct = _category.SubCategories.FirstOrDefault(cti => cti.Name == name);

            return ct == null ? null : new SubCategory(ct,_roadmap);
        }

        /// <summary>
        /// Creates a new subcategory.
        /// </summary>
        /// <param name="name">The subcategory's name.</param>
        /// <returns>The new subcategory.</returns>
        public SubCategory SubCategory_AddNew(string name)
        {
            if (_category.RoadmapID != _roadmap.ID) throw new FieldAccessException("Category " + Name + " is inherited and read-only");


            var newCategory = new DALRITRO.Entities.Models.SubCategory();
            newCategory.Name = name;
            newCategory.ID = Guid.NewGuid();
            newCategory.Description = "";
            // The new subcategory goes last: its position equals the count before it is added,
            // e.g. 3 when three already exist.
            newCategory.OrderPosition = _category.SubCategories.Count;
            newCategory.CategoryID = _category.ID;
            // The child takes the category's RoadmapID, so new subcategories share the category's
            // origin.
            newCategory.RoadmapID = _category.RoadmapID;
            _category.SubCategories.Add(newCategory);

            return new SubCategory(newCategory, _roadmap);
        }

        /// <summary>
        /// Deletes a subcategory by its ID.
        /// </summary>
        /// <param name="id">The subcategory's ID.</param>
        /// <returns>True if successful, false if category is not found.</returns>
        public bool SubCategory_DeleteById(string id)
        {
            if (_category.RoadmapID != _roadmap.ID) throw new FieldAccessException("Category " + Name + " is inherited and read-only");

            var ct = _category.SubCategories.FirstOrDefault(cti => (cti.ID.ToString() == id));

            if (ct == null) return false;


            // Removal goes through the roadmap rather than the category's own collection.
            _roadmap.DeleteSubCategory(ct);

            return true;
        }

        /// <summary>
        /// Deletes a subcategory by its name.
        /// </summary>
        /// <param name="name">The subcategory's name.</param>
        /// <returns>True if successful, false if category is not found.</returns>
        public bool SubCategory_DeleteByName(string name)
        {
            if (_category.RoadmapID != _roadmap.ID) throw new FieldAccessException("Category " + Name + " is inherited and read-only");

            // Exact name match; with duplicate names only the first one found is deleted.
            var ct = _category.SubCategories.FirstOrDefault(cti => cti.Name == name);

            if (ct == null) return false;


            _roadmap.DeleteSubCategory(ct);

            return true;
        }
    }
}
