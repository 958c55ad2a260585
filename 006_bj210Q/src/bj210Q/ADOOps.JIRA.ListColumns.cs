/*
 * Describes the columns of the connector's internal tables. BC picks a path by table name. The
 * twelve internal tables listed there run h and then E. Issues falls back to the base listing, and
 * any other name matches neither branch and makes no call. BB points the request at the field
 * endpoint. BY maps lowercase table names to internal schema files and uses the T flag to choose
 * between the Cloud and Server files. The Server set has no entries for filters, time tracking
 * providers or custom field options, which are the same views ListViewsOperation adds only when T
 * is set.
 */
using System.Data.Common;
using System.Data.SqlTypes;

namespace bj210Q
{
	class ListColumnsOperation : ListColumnsOperationBase
	{
		public override void BC ()
		{
			bool isInternalTable = Vo.ao (this.TableName, "Users") || Vo.ao (this.TableName, "Attachments") || Vo.ao (this.TableName, "Projects") || Vo.ao (this.TableName, "Comments") || Vo.ao (this.TableName, "Watchers") || Vo.ao (this.TableName, "Worklogs") || Vo.ao (this.TableName, "IssueChangeLogs") || Vo.ao (this.TableName, "Roles") || Vo.ao (this.TableName, "FavouriteFilters") || Vo.ao (this.TableName, "Filters") || Vo.ao (this.TableName, "TimeTrackingProviders") || Vo.ao (this.TableName, "IssueCustomFieldOptions");
			// Issues is kept out of the list above, so it reaches base.BC below instead of the h/E
			// path.
			bool isIssues= Vo.ao (this.TableName, "Issues");
			bool check=!isInternalTable;
			if (!check) {
				this.h ();
				this.E ();
			} else {
				check=!isIssues;
				if (!check) {
					base.BC ();
				}
			}
		}

		public override void BB ()
		{
			this.Url=this.BaseUrl + "field";
			this.Handler.j (new xAE (this.o));
		}

		public override void OnRequestRow (ValueRow row)
		{
		}

		public override StringMap BY ()
		{
			// Issues maps to the same schema file whatever T is; only the other tables differ
			// between Cloud and Server.
			StringMap schemas = new StringMap ();
			schemas.Put ("issues", "IssuesInternal.rsd");
			StringMap result;
			bool isServer=!this.T;
			if (!isServer) {
				schemas.Put ("users", "UsersCloudInternal.rsd");
				schemas.Put ("projects", "ProjectsCloudInternal.rsd");
				schemas.Put ("attachments", "AttachmentsCloudInternal.rsd");
				schemas.Put ("comments", "CommentsCloudInternal.rsd");
				schemas.Put ("watchers", "WatchersCloudInternal.rsd");
				schemas.Put ("worklogs", "WorklogsCloudInternal.rsd");
				schemas.Put ("issuechangelogs", "IssueChangelogsCloudInternal.rsd");
				schemas.Put ("roles", "RolesCloudInternal.rsd");
				schemas.Put ("favouritefilters", "FavouriteFiltersCloudInternal.rsd");
				schemas.Put ("filters", "FiltersCloudInternal.rsd");
				schemas.Put ("timetrackingproviders", "TimeTrackingProvidersCloudInternal.rsd");
				schemas.Put ("issuecustomfieldoptions", "IssueCustomFieldOptionsCloudInternal.rsd");
			} else {
				schemas.Put ("users", "UsersServerInternal.rsd");
				schemas.Put ("projects", "ProjectsServerInternal.rsd");
				schemas.Put ("attachments", "AttachmentsServerInternal.rsd");
				schemas.Put ("comments", "CommentsServerInternal.rsd");
				schemas.Put ("watchers", "WatchersServerInternal.rsd");
				schemas.Put ("worklogs", "WorklogsServerInternal.rsd");
				schemas.Put ("issuechangelogs", "IssueChangelogsServerInternal.rsd");
				schemas.Put ("roles", "RolesServerInternal.rsd");
				schemas.Put ("favouritefilters", "FavouriteFiltersServerInternal.rsd");
			}
			result = schemas;
			return result;
		}
	}
}
