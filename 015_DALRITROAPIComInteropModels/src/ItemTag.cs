/*
 * Exposes one ElementTag to COM clients in the context of a given Roadmap, and decides whether the
 * tag can be edited by comparing the tag's RoadmapID with that roadmap's ID. Reads pass straight
 * through to the tag. The Name, Description and Group setters first reject inherited tags with
 * FieldAccessException, and otherwise write into the wrapped ElementTag object itself.
 */
using System;

namespace DALRITRO.API.ComInterop.Models
{
    public class ItemTag
    {
        private readonly Entities.Models.ElementTag _tag;

        private readonly Entities.Models.Roadmap _roadmap;

        public ItemTag(Entities.Models.ElementTag tag, Entities.Models.Roadmap roadmap)
        {
            _tag = tag;
            _roadmap = roadmap;
        }

        public string Id
        {
            get => _tag.ID.ToString();
        }

        /// <summary>
        /// Equal IDs give Local and any other value gives Inherited, so the same tag reads as Local
        /// through its own roadmap and as Inherited through any other.
        /// </summary>
        public OriginType Origin
        {
            get
            {
                if (_tag.RoadmapID != _roadmap.ID)
                {
                    return OriginType.Inherited;
                }
                else
                {
                    return OriginType.Local;
                }
            }
        }

        public string Name
        {
            get => _tag.Text;
            set
            {
                if (_tag.RoadmapID != _roadmap.ID)
                {
                    throw new FieldAccessException("Tag " + Name + " is inherited and read-only");
                }
                _tag.Text = value;
            }
        }

        public string Description
        {
            get => _tag.Description;
            set
            {
                if (_tag.RoadmapID != _roadmap.ID)
                {
                    throw new FieldAccessException("Tag " + Name + " is inherited and read-only");

                }
                _tag.Description = value;
            }
        }

        public string Group
        {
            get => _tag.Group;
            set
            {
                if (_tag.RoadmapID != _roadmap.ID)
                {
                    throw new FieldAccessException("Tag " + Name + " is inherited and read-only");

                }
                _tag.Group = value;
            }
        }

        /// <summary>
        /// Reports the tag's own RoadmapID, which for an inherited tag differs from the wrapped
        /// roadmap's ID.
        /// </summary>
        public string StoryId
        {
            get => _tag.RoadmapID.ToString();
        }
    }
}
