/*
 * Publishes the read-only views, and BC only delegates to BB. Watchers, IssueChangelogs, Roles and
 * FavouriteFilters are always added. Filters, IssueCustomFieldOptions and TimeTrackingProviders
 * are added only when T is set, which is the same case in which ListColumnsOperation.BY registers
 * schema files for them.
 */
using System.Data.Common;
using System.Data.SqlTypes;

namespace bj210Q
{
	class ListViewsOperation : ListViewsOperationBase
	{
		public override void BC ()
		{
			this.BB ();
		}

		public override void BB ()
		{
			ListedTable view = new ListedTable ("Watchers");
			view.SV ("Query the available Watchers in JIRA.");
			view.h ("other:XPath", "/json/watchers");
			this.H.Add (view);
			view = new ListedTable ("IssueChangelogs");
			view.SV ("Query the available IssueChangelogs in JIRA.");
			// IssueChangelogs is the only view marked IsSearch; its rows repeat on ItemField and
			// come from the changelog histories inside the issue search reply.
			view.h ("other:RepeatElement", "ItemField");
			view.h ("other:SubRepeatElement", "/json/issues/changelog/histories");
			view.h ("other:IsSearch", "true");
			view.h ("other:XPath", "/json/values");
			this.H.Add (view);
			view = new ListedTable ("Roles");
			view.SV ("Query the available Roles in JIRA.");
			this.H.Add (view);
			view = new ListedTable ("FavouriteFilters");
			view.SV ("Query the favourite filters in JIRA.");
			this.H.Add (view);
			bool isServer=!this.T;
			// Adding a view to this block without a matching schema entry in the Server branch of
			// ListColumnsOperation.BY would leave it with no columns.
			if (!isServer) {
				view = new ListedTable ("Filters");
				view.SV ("Query the set up Filters in JIRA.");
				view.h ("other:XPath", "/json/values");
				this.H.Add (view);
				view = new ListedTable ("IssueCustomFieldOptions");
				view.SV ("Query custom field options in JIRA.");
				view.h ("other:XPath", "/json/values");
				this.H.Add (view);
				view = new ListedTable ("TimeTrackingProviders");
				view.SV ("Query the list of all time tracking providers.");
				this.H.Add (view);
			}
		}

		public override void OnRequestRow (ValueRow row)
		{
		}
	}
}
