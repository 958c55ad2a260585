/*
 * Shared model types: event arguments for user actions, a comment collection keyed by ID, and an
 * audit record of a roadmap update. The event arguments carry generic payload slots, and which
 * slots are filled depends on the event kind. The audit record is built either from a stored
 * update or for an edit happening now.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALRITRO.Entities.Models;

namespace DALRITRO.Entities.Models
{
	public class UserActionEventArgs : EventArgs
	{
		public UserEvent userEvent;
		public string eventDescription;
		public int viewMode;
		public List<Guid> tagIDs;

		#region Payload of the events
		public double dDouble;
		public double dDouble2;
		public Guid guid;
		public Guid guid2;
		public bool bBool;
		public string str;
		public double[] point;
		public ViewStatus status;
		#endregion

		#region Optional data sent to specific receivers.
		public string ConnectionId { get; set; }
		#endregion

		public UserActionEventArgs()
		{
			this.userEvent = UserEvent.none;
		}

		/// <summary>
		/// The description defaults to the enum member's name; the parameterless constructor leaves
		/// it null.
		/// </summary>
		public UserActionEventArgs(UserEvent e)
		{
			this.eventDescription = e.ToString();
			this.userEvent = e;
		}

		public UserActionEventArgs(UserEvent e, string desc)
		{
			this.eventDescription = desc;
			this.userEvent = e;
		}
	}

	public class Comments : ObservableCollection<Comment>
	{
		/// <summary>
		/// Both Add and Insert end here. If a comment with the same ID is already present, it is
		/// overwritten at its existing position, so the requested index is ignored and observers
		/// see a Replace rather than an Add.
		/// </summary>
		protected override void InsertItem(int index, Comment item)
		{
			Comment comm;
			if ((comm = (from el in this where el.ID == item.ID select el).FirstOrDefault()) == null)
				base.InsertItem(index, item);
			else
			{
				index = IndexOf(comm);
				base.SetItem(index, item);
			}
		}
		public Comments()
		{ }

		/// <summary>
		/// Each item goes through Add, so duplicate IDs in the list collapse and the later one
		/// wins.
		/// </summary>
		public Comments(List<Comment> list)
		{
			list.ForEach(Add);
		}
	}

	public class UpdateAuditObject
	{
		public Guid UpdateID;
		public string Device;
		public DateTime EditedAt;
		public string EditedBy;
		public Guid RoadmapId;
		public UpdateAuditObject(RoadmapUpdateDTO updateDTO)
		{
			this.UpdateID = updateDTO.ID;
			this.Device = updateDTO.DeviceName;
			this.EditedAt = updateDTO.CreatedAt;
			this.EditedBy = updateDTO.UpdateCreator.Username;
			this.RoadmapId = updateDTO.RoadmapID;
		}

		/// <summary>
		/// Describes an edit happening now, which has no stored update yet: the ID is Guid.Empty
		/// and the time is the current UTC time.
		/// </summary>
		public UpdateAuditObject(string username, string device, Guid roadmapId)
		{
			this.UpdateID = Guid.Empty;
			this.Device = device;
			this.EditedAt = DateTime.UtcNow;
			this.EditedBy = username;
			this.RoadmapId = roadmapId;
		}
	}
}
