using System;
using System.Drawing;
using System.Linq;
using DALRITRO.API.ComInterop.Models;
using Entities = DALRITRO.Entities.Models;
using Attribute = DALRITRO.API.ComInterop.Models.Attribute;
using Xunit;

namespace BackEnd.Tests.DALRITROLibs
{
    public class ComInteropTests
    {
        /// <summary>
        /// Items whose RoadmapID equals this roadmap's ID are Local; any other ID makes them
        /// Inherited.
        /// </summary>
        private readonly Entities.Roadmap _roadmap = new Entities.Roadmap { ID = Guid.NewGuid() };

        [Fact]
        public void AWrapperReadsTheItemsFieldsAndWritesALocalItem()
        {
            // The colour bytes are taken in A, R, G, B order.
            var entity = new Entities.Category { RoadmapID = _roadmap.ID, Name = "Build", Color = new byte[] { 255, 0, 128, 0 } };
            _roadmap.Categories.Add(entity);
            var category = new Category(entity, _roadmap);

            Assert.Equal(OriginType.Local, category.Origin);
            Assert.Equal(entity.ID.ToString(), category.Id);
            Assert.Equal(Color.FromArgb(255, 0, 128, 0), category.Color);
            var web = category.SubCategory_AddNew("Web");
            // Setters write through to the wrapped entity.
            category.Name = "Make";
            Assert.Equal("Make", entity.Name);
            Assert.Equal("Web", category.SubCategory_FindById(web.Id).Name);

            var element = new Entities.Element { Category = entity, SubCategoryID = Guid.Parse(web.Id) };
            _roadmap.Elements.Add(element);
            // Deleting a subcategory clears SubCategoryID on the elements that use it, and a
            // second delete finds nothing and returns false.
            Assert.True(category.SubCategory_DeleteByName("Web"));
            Assert.Empty(category.SubCategories);
            Assert.Null(element.SubCategoryID);
            Assert.False(category.SubCategory_DeleteByName("Web"));
        }

        [Fact]
        public void WritingAnInheritedItemThrowsAndChangesNothing()
        {
            var entity = new Entities.Category { RoadmapID = Guid.NewGuid(), Name = "Shared" };
            var category = new Category(entity, _roadmap);
            Assert.Equal(OriginType.Inherited, category.Origin);
            // Writes to an inherited item throw FieldAccessException and leave the entity as it
            // was.
            var error = Assert.Throws<FieldAccessException>(() => category.Name = "Mine");
            Assert.Equal("Category Shared is inherited and read-only", error.Message);
            Assert.Throws<FieldAccessException>(() => category.SubCategory_AddNew("Web"));
            // InUse can still be set on an inherited item.
            category.InUse = true;
            Assert.Equal("Shared", entity.Name);
            Assert.True(entity.InUse);

            var tag = new ItemTag(new Entities.ElementTag { RoadmapID = Guid.NewGuid(), Text = "Risk" }, _roadmap);
            Assert.Throws<FieldAccessException>(() => tag.Group = "g");
            // A Type ending in ElementInfoPageHTML maps to PanelType.HTML, and unset panel data
            // reads as an empty string.
            var panel = new Panel(new Entities.CustomElementPanelDataWrapper { Panel = new Entities.ElementCustomPanel { RoadmapID = Guid.NewGuid(), Type = "X.ElementInfoPageHTML" } }, _roadmap);
            Assert.Equal(Panel.PanelType.HTML, panel.Type);
            Assert.Equal("", panel.Data);
            Assert.Throws<FieldAccessException>(() => panel.Data = "<p/>");
        }

        [Fact]
        public void AttributeLabelsAreAddedOnceFoundByRangeAndDeletedWithTheirValues()
        {
            var entity = new Entities.ElementAttribute { RoadmapID = _roadmap.ID, Type = "LIST", Name = "Priority" };
            var attribute = new Attribute(entity, _roadmap);
            Assert.Equal(Attribute.AttributeType.List, attribute.Type);
            // Prefix is not stored for a list attribute, so the entity keeps null.
            attribute.Prefix = "$";
            Assert.Null(entity.Prefix);

            var high = attribute.Labels_Add("High", new byte[] { 255, 255, 0, 0 });
            // Adding a label whose text already exists returns that label instead of a second one.
            Assert.Same(high.Text, attribute.Labels_Add("High").Text);
            Assert.Single(attribute.Labels);
            Assert.Equal(new byte[] { 255, 255, 0, 0 }, high.Color);
            // With Start 1 and End 2, the label is found at 1 but not at 2.
            entity.AttributeRangeLabels[0].Start = 1;
            entity.AttributeRangeLabels[0].End = 2;
            Assert.Equal("High", attribute.Label_FindByVal(1).Text);
            Assert.Null(attribute.Label_FindByVal(2));

            var element = new Entities.Element();
            element.SetAttributeLabelID(entity, Guid.Parse(high.Id));
            _roadmap.Elements.Add(element);
            // Deleting a label also removes element values that point to it.
            attribute.Labels_Delete("High");
            Assert.Empty(attribute.Labels);
            Assert.Empty(element.AttributeValues);

            var inherited = new Attribute(new Entities.ElementAttribute { RoadmapID = Guid.NewGuid(), Type = "LIST" }, _roadmap);
            Assert.Throws<FieldAccessException>(() => inherited.Labels_Add("Low"));
        }
    }
}
