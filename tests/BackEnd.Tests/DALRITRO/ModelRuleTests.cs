using System;
using System.Collections.Generic;
using System.Linq;
using DALRITRO.ClientEntities.ClientModels;
using DALRITRO.Entities.Models;
using DALRITRO.SharedModels.Models.Admin;
using Xunit;

namespace BackEnd.Tests.DALRITROLibs
{
    public class ModelRuleTests
    {
        [Fact]
        public void RoadmapUpdateDtoNeedsSavingOnceItHoldsAChangeAndIsLargeAboveItsLimits()
        {
            var update = new RoadmapUpdateDTO(Guid.NewGuid());
            Assert.False(update.RequiresSave);
            Assert.False(update.IsLarge());

            // 100 added elements are still within the limit; the 101st makes the update large.
            for (var i = 0; i < 100; i++) update.AddedElements.Add(new Element());
            update.DeletedElementPanels.Add(new ElementCustomPanel());
            update.UpdatedResources.Add(new Resource());
            Assert.True(update.RequiresSave);
            Assert.False(update.IsLarge());
            // The summary holds counts per kind: the 100 added items, the deleted panel and the
            // updated resource each take their own slot.
            Assert.Equal(" items:100/0/0 panels0/1 resources0/1/0", update.GetSaveSummary());

            update.AddedElements.Add(new Element());
            Assert.True(update.IsLarge());

            // An updated roadmap alone needs saving, but activities alone do not.
            var onlyRoadmap = new RoadmapUpdateDTO { UpdatedRoadmap = new Roadmap() };
            Assert.True(onlyRoadmap.RequiresSave);
            var onlyActivity = new RoadmapUpdateDTO();
            onlyActivity.Activities.Add(new Activity());
            Assert.False(onlyActivity.RequiresSave);
        }

        [Fact]
        public void RelationshipsDropAPairAlreadyJoinedInEitherDirection()
        {
            Guid a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid();
            var relationships = new Relationships
            {
                new Relationship { Element1ID = a, Element2ID = b },
                new Relationship { Element1ID = b, Element2ID = a },
                new Relationship { Element1ID = a, Element2ID = b },
                new Relationship { Element1ID = b, Element2ID = c },
            };

            // Both the reversed pair and the exact repeat are dropped on Add, leaving a-b and b-c.
            Assert.Equal(2, relationships.Count);
        }

        private static ElementAttribute ListAttribute(params string[] labels)
        {
            var attribute = new ElementAttribute { Name = "Priority", Type = "LIST", MaxValue = 30 };
            var value = 0;
            foreach (var label in labels)
            {
                // value += 10 gives the labels the values 10, 20, 30 in order.
                attribute.AttributeRangeLabels.Add(new AttributeRangeLabel { ID = Guid.NewGuid(), Label = label, Value = value += 10 });
            }
            return attribute;
        }

        [Fact]
        public void AttributeRangeLabelsGiveEachLabelItsRangeAndFindTheLabelOfAValue()
        {
            var labels = ListAttribute("Low", "Medium", "High").AttributeRangeLabels;

            // With no minimum set, each range runs from the previous label's value (0 for the
            // first) up to its own value. An index past the last label throws ArgumentException.
            Assert.Equal(Tuple.Create(0.0, 10.0), labels.GetIndexRange(0));
            Assert.Equal(Tuple.Create(10.0, 20.0), labels.GetIndexRange(1));
            Assert.Equal(Tuple.Create(20.0, 30.0), labels.GetIndexRange(2));
            Assert.Throws<ArgumentException>(() => labels.GetIndexRange(3));
            Assert.Equal("Low", labels.GetLabel(0));
            Assert.Equal("Medium", labels.GetLabel(15));
            // 99 is above MaxValue 30 but still gets the last label.
            Assert.Equal("High", labels.GetLabel(99));
            Assert.Equal("High", labels.GetLabel(25));
            Assert.Same(labels, labels[0].Parent);

            labels.Attribute.SetMinValue = true;
            labels.Attribute.MinValue = 5;
            // Once a minimum is set, the first range starts there. A value below it, such as 2
            // against 5, gets an empty label.
            Assert.Equal(Tuple.Create(5.0, 10.0), labels.GetIndexRange(0));
            Assert.Equal("", labels.GetLabel(2));
        }

        [Fact]
        public void RoadmapElementValuesBucketTotalAndShowAnElementsValues()
        {
            var category = new Category { Name = "Build" };
            var sub = new SubCategory { ID = Guid.NewGuid(), CategoryID = category.ID, Name = "Web" };
            category.SubCategories.Add(sub);
            var roadmap = new Roadmap { StartYear = 2026, Horizon = 5 };
            roadmap.Categories.Add(category);
            var e1 = new Element { Name = "One", Category = category, SubCategoryID = sub.ID, Start = new DateTime(2026, 3, 1) };
            var e2 = new Element { Name = "Two", Category = category };
            var e3 = new Element { Name = "Gone", Category = category, IsDeleted = true };
            e1.Comments.Add(new Comment());
            e1.Comments.Add(new Comment());
            e3.Comments.Add(new Comment()); e3.Comments.Add(new Comment()); e3.Comments.Add(new Comment());
            foreach (var e in new[] { e1, e2, e3 }) roadmap.Elements.Add(e);
            roadmap.Relationships.Add(new Relationship { Element1ID = e1.ID, Element2ID = e2.ID });
            roadmap.Relationships.Add(new Relationship { Element1ID = e1.ID, Element2ID = e3.ID });

            var comments = new RoadmapElementValues(RoadmapElementValues.ValueType.ElementCommentCount, "Comments", 0);
            Assert.True(comments.RecalcTotal(roadmap));
            // Deleted elements are left out, so e3's three comments do not count.
            Assert.Equal(2, comments.Total);
            Assert.Equal(3, comments.GetBucketCount(9));

            var links = new RoadmapElementValues(RoadmapElementValues.ValueType.ElementRelationshipCount, "Links", 0);
            links.RecalcTotal(roadmap);
            // Only the link to e2 counts, because the link to e3 leads to a deleted element.
            Assert.Equal(1, links.Total);
            Assert.Equal("1", links.GetValueString(roadmap, e2));

            var start = new RoadmapElementValues(RoadmapElementValues.ValueType.ElementPropertyStart, "Start", 0);
            Assert.False(start.RecalcTotal(roadmap));
            // Start values are months from StartYear. A horizon of 5 years gives 60, and a start
            // in March of StartYear gives 2.
            Assert.Equal(60, start.Total);
            Assert.Equal(2, start.GetValue(roadmap, e1));
            // 14.5 months means 14 whole months plus half of the following month, ending at midday
            // on its 16th.
            start.SetValue(e2, 14.5, roadmap.StartYear);
            Assert.Equal(new DateTime(2027, 3, 16, 12, 0, 0), e2.Start);

            var priority = ListAttribute("Low", "High");
            var list = new RoadmapElementValues(priority);
            // Two labels give two buckets.
            Assert.Equal(2, list.GetBucketCount(9));
            list.SetLabel(e1, 1);
            Assert.Equal("High", list.GetValueString(roadmap, e1));
            Assert.Equal(1, list.GetAttributeBucket(e1, 2));
            // e2 has no label set and falls into bucket 0.
            Assert.Equal(0, list.GetAttributeBucket(e2, 2));

            var subcategory = new RoadmapElementValues(RoadmapElementValues.ValueType.ElementSubcategory, "Sub", 0);
            Assert.Equal("Build.Web", subcategory.GetValueString(roadmap, e1));
            Assert.Equal("Build", subcategory.GetValueString(roadmap, e2));
            // A subcategory value has only a string form, so GetValue throws.
            Assert.Throws<Exception>(() => subcategory.GetValue(roadmap, e1));

            var due = new RoadmapElementValues(new ElementAttribute { Type = "DATE" });
            Assert.Equal("", due.GetValueString(roadmap, e2));
            // For a date attribute, 24 months past StartYear is the first day two years later.
            due.SetValue(e2, 24, roadmap.StartYear);
            Assert.Equal(new DateTime(2028, 1, 1), due.GetDateValue(e2));
        }

        [Fact]
        public void ViewItemsAndStoryboardsAreTheSameWhenTheirJsonIs()
        {
            var view = new StoryViewItem();
            view.InitForUse();
            var copy = Newtonsoft.Json.JsonConvert.DeserializeObject<StoryViewItem>(ModelHelper.SerializeJson(view));
            // A JSON round trip gives an equal copy, and a change deep in status breaks the
            // equality.
            Assert.True(view.IsSameAs(copy));
            copy.args.status.userZoom = 2;
            Assert.False(view.IsSameAs(copy));

            var board = new StoryBoardSequence("Launch") { Owner = "ann" };
            board.Sequence.Add(new StoryBoardItem { Title = "First" });
            var boardCopy = Newtonsoft.Json.JsonConvert.DeserializeObject<StoryBoardSequence>(ModelHelper.SerializeJson(board));
            boardCopy.Sequence[0].Number = 7;
            // Number is left out of the comparison; Title is part of it.
            Assert.True(board.IsSameAs(boardCopy));
            boardCopy.Sequence[0].Title = "Second";
            Assert.False(board.IsSameAs(boardCopy));
        }

        [Fact]
        public void ViewStatusStartsWithOneItemFilterAndFiltersMatchWhenOneLabelListHoldsTheOther()
        {
            var status = new ViewStatus();
            status.InitWithValues();
            Assert.Single(status.itemFilters);
            Assert.True(status.itemFilters[0].filterLogicAND);
            Assert.False(status.filterLogicAND);
            Assert.Equal(new List<string> { "Items Count" }, status.chartValues);

            Guid attribute = Guid.NewGuid(), a = Guid.NewGuid(), b = Guid.NewGuid(), c = Guid.NewGuid();
            var ab = new AttributeFilterLite(attribute) { ExcludeLabels = new List<Guid> { a, b } };
            var onlyA = new AttributeFilterLite(attribute) { ExcludeLabels = new List<Guid> { a } };
            var ac = new AttributeFilterLite(attribute) { ExcludeLabels = new List<Guid> { a, c } };
            // Filters on the same attribute match when one exclusion list contains the other.
            // Overlapping lists do not match, and neither do filters once only one side sets
            // AbsoluteLowerValue.
            Assert.True(ab.IsSame(onlyA));
            Assert.False(ab.IsSame(ac));
            onlyA.AbsoluteLowerValue = 0;
            Assert.False(ab.IsSame(onlyA));
        }

        [Fact]
        public void TheRolesJsonIsAnArrayOfTheRoleNames()
        {
            Assert.Equal("[\"Admin\",\"User\"]", new UserAdminViewModel(new[] { "Admin", "User" }).GetRolesJson());
            // With no roles, the JSON is the literal null, not an empty array.
            Assert.Equal("null", new UserAdminViewModel().GetRolesJson());
        }
    }
}
