/*
 * Presents one panel, held inside a CustomElementPanelDataWrapper, to COM clients relative to a
 * given Roadmap. As with tags, a panel whose RoadmapID differs from that roadmap's ID counts as
 * inherited, and the Title, IsVisible and Data setters throw FieldAccessException for it before
 * writing into the wrapped panel. The PanelType enum links to the stored type string in both
 * directions: GetInternalType turns an enum value into a full type name, and Type recovers the
 * enum by searching the stored string for the last segment of each name.
 */
using System;
using DALRITRO.Entities.Models;

namespace DALRITRO.API.ComInterop.Models
{
    public class Panel
    {
        private readonly CustomElementPanelDataWrapper _panel;

        private readonly Entities.Models.Roadmap _roadmap;

        /// <summary>
        /// No null checks are made here, and every member except the Data getter dereferences
        /// _panel.Panel directly.
        /// </summary>
        public Panel(CustomElementPanelDataWrapper panel, Entities.Models.Roadmap roadmap)
        {
            _panel = panel;
            _roadmap = roadmap; 
        }

        public string Id
        {
            get => _panel.Panel.ID.ToString();
        }

        public OriginType Origin
        {
            get
            {
                if (_panel.Panel.RoadmapID != _roadmap.ID)
                {
                    return OriginType.Inherited;
                }
                else
                {
                    return OriginType.Local;
                }
            }
        }

        public string Title
        {
            get => _panel.Panel.Title;
            set
            {
                if (_panel.Panel.RoadmapID != _roadmap.ID)
                {
                    throw new FieldAccessException("Panel " + Title + " is inherited and read-only");
                }
                _panel.Panel.Title = value;
            }
        }

        public bool IsVisible
        {
            get => _panel.Panel.IsVisible;
            set
            {
                if (_panel.Panel.RoadmapID != _roadmap.ID)
                {
                    throw new FieldAccessException("Panel " + Title + " is inherited and read-only");
                }
                _panel.Panel.IsVisible = value;
            }
        }

        /// <summary>
        /// Reads IsDerivedPanel as it is stored; it has no setter and is separate from Origin,
        /// which compares roadmap IDs.
        /// </summary>
        public bool IsGlobal
        {
            get => _panel.Panel.IsDerivedPanel;
        }

        public string Data
        {
            // The getter yields an empty string when the wrapper, its panel or the stored data is
            // null or empty, though the setter below still dereferences the wrapper and panel
            // without a check.
            get =>_panel != null && _panel.Panel != null && !string.IsNullOrEmpty(_panel.Panel.Data)
                ? _panel.Panel.Data
                : string.Empty;
            set
            {
                if (_panel.Panel.RoadmapID != _roadmap.ID)
                {
                    throw new FieldAccessException("Panel " + Title + " is inherited and read-only");
                }
                _panel.Panel.Data = value;
            }
        }

        public enum PanelType
        {
            RichText,
            CustomResource,
            Image,
            Video,
            Attribute,
            HTML,
            /// <summary>
            /// Sits apart from the 0 to 5 values of the real types; Type returns it for unmatched
            /// strings, and GetInternalType throws on it.
            /// </summary>
            Undefined = 100
        }

        /// <summary>
        /// Any value without a case, including Undefined or an out-of-range cast integer, reaches
        /// default and throws. For Image the returned name contains ElementInfoPageImageViewer,
        /// which Type maps back to Image.
        /// </summary>
        public static string GetInternalType(PanelType type)
        {
            switch (type)
            {
                case PanelType.RichText:
                    return "DALRITRO.RoadmapViewControl.ElementInfoPageRichText";
                case PanelType.CustomResource:
                    return "DALRITRO.RoadmapViewControl.ElementInfoPageResourcesSelected";
                case PanelType.Image:
                    return "DALRITRO.RoadmapViewControl.ElementInfoPageImageViewer";
                case PanelType.Video:
                    return "DALRITRO.RoadmapViewControl.ElementInfoPageVideoViewer";
                case PanelType.Attribute:
                    return "DALRITRO.RoadmapViewControl.ElementInfoPageAttributes";
                case PanelType.HTML:
                    return "DALRITRO.RoadmapViewControl.ElementInfoPageHTML";
                default:
                    throw new Exception("Unknown Panel type");
            }
        }

        public PanelType Type
        {
            get
            {
                // Matching is a case-sensitive substring test, checked in this order with the
                // first hit winning; a null Type string throws NullReferenceException.
                if (_panel.Panel.Type.Contains("ElementInfoPageRichText"))
                {
                    return PanelType.RichText;
                }
                else if (_panel.Panel.Type.Contains("ElementInfoPageResourcesSelected"))
                {
                    return PanelType.CustomResource;
                }
                else if (_panel.Panel.Type.Contains("ElementInfoPageImageViewer"))
                {
                    return PanelType.Image;
                }
                else if (_panel.Panel.Type.Contains("ElementInfoPageVideoViewer"))
                {
                    return PanelType.Video;
                }
                else if (_panel.Panel.Type.Contains("ElementInfoPageAttributes"))
                {
                    return PanelType.Attribute;
                }
                else if (_panel.Panel.Type.Contains("ElementInfoPageHTML"))
                {
                    return PanelType.HTML;
                }
                else
                {
                    return PanelType.Undefined;
                }
            }
        }
    }
}
