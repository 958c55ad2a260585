/*
 * Turns a project roles reply into one row per role. SN must run first, because it keeps the
 * context and the ProjectId and ProjectKey settings that ST copies into each row. ST builds the
 * rows into the rows list, and SC later pushes them all to the output in list order.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlTypes;

namespace bj210Q
{
	class ProjectRolesHandler : ReplyRowHandler
	{
		private OperationContext context;
		private FMq<ValueRow> rows= new FMq<ValueRow> ();
		private string projectId=null;
		private string projectKey=null;

		public ProjectRolesHandler (): base (true, true)
		{
		}

		public override void SN (OperationContext op)
		{
			this.context = op;
			this.projectId = op.GetSetting ("ProjectId");
			this.projectKey = op.GetSetting ("ProjectKey");
		}

		public override void SC (OperationContext op)
		{
			ValueRow row;
			kqZ<ValueRow> enumerator = this.rows.O ();
			bool isNull;
			try {
				while (enumerator.MoveNext ()) {
					row = enumerator.Current;
					op.GetOutput ().CZ (row.GetNames ());
					op.GetOutput ().Bo (row.GetValues ());
					op.PushRow ();
				}
			} finally {
				isNull = (enumerator == null);
				if (!isNull) {
					((System.IDisposable)enumerator).Dispose ();
				}
			}
		}

		public override void ST (ValueRow roles)
		{
			FMq<string> names = new FMq<string> ();
			string name;
			string roleName;
			ValueRow row;
			// Every column except ProjectId and ProjectKey is taken as a role name whose value
			// ends in the role id.
			string[] columns = roles.CC ();
			bool skip;
			for (int i = 0; i < columns.Length; i++) {
				name = columns [i];
				skip=Vo.ao(name, "ProjectId") || Vo.ao(name, "ProjectKey");
				if (!skip) {
					names.Add (name);
				}
			}
			kDq.j ((System.Collections.Generic.List<string>)names, false);
			kqZ<string> enumerator=names.O ();
			bool hasEnumerator;
			try {
				while (enumerator.MoveNext ()) {
					roleName = enumerator.Current;
					row=this.context.GetSettings ();
					row.Cd (true);
					row.SetValue ("RoleName", roleName);
					// The id is the text after the last '/', so …/role/10002 gives 10002. A value
					// without a '/' is used whole, because LastIndexOf returns -1 and the
					// substring then starts at 0.
					row.SetValue ("RoleId", roles.GetValue (roleName).Substring (roles.GetValue(roleName).LastIndexOf('/')+1));
					row.SetValue ("ProjectId", this.projectId);
					row.SetValue ("ProjectKey", this.projectKey);
					this.rows.Add (row);
				}
			} finally {
				hasEnumerator = (enumerator != null);
				if (hasEnumerator) {
					((System.IDisposable)enumerator).Dispose ();
				}
			}
		}
	}
}
