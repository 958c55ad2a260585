using System;
using System.Collections.ObjectModel;

namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// A user-defined grouping of a roadmap's elements. Color holds four bytes, A, R, G, B.
    /// </summary>
    public class Category
    {
        public Category()
        {
            ID = Guid.NewGuid();
            Color = new byte[4];
            SubCategories = new ObservableCollection<SubCategory>();
        }

        public Guid ID { get; set; }
        public Guid RoadmapID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public byte[] Color { get; set; }
        public bool InUse { get; set; }
        public bool TransparentItems { get; set; }
        public long OrderTicks { get; set; }
        public ObservableCollection<SubCategory> SubCategories { get; set; }
    }
}
