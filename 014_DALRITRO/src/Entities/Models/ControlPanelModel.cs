/*
 * Two plain data holders for roadmaps: one pairs an optional roadmap ID with a name and a view
 * status, the other names a roadmap to open.
 */
using System;

namespace DALRITRO.Entities.Models
{
	public class RoadmapParentStructure
	{
		public Guid? RoadmapID;
		public string Name;
		public ViewStatus ViewStatus;

		public RoadmapParentStructure(Guid? id, string name, ViewStatus vs)
		{
			RoadmapID = id;
			Name = name;
			ViewStatus = vs;
		}

		/// <summary>
		/// True only when both the ID and the view status are set; the name is never checked.
		/// </summary>
		public bool IsValid { get => RoadmapID.HasValue && ViewStatus != null; }
	}

	public class RoadmapOpenStructure
	{
		public Guid RoadmapID;
		public Guid? ElementID;
		public string PanelName;

		public RoadmapOpenStructure(Guid rid)
		{
			RoadmapID = rid;
			ElementID = null;
			PanelName = "";
		}
		public RoadmapOpenStructure(Guid rid, Guid? eid, string panel)
		{
			RoadmapID = rid;
			ElementID = eid;
			PanelName = panel;
		}
	}
}
