/*
 * Runs a select against one table or view. lj sets JSON paging, builds the request url from either
 * the navigation path or the entity href, chooses which columns to expand, and runs the inherited
 * search. Two not-found messages are turned into Pj. The overrides then shape the request and
 * rows. They read state that lj stores in tableName, projectId, singleEntity, expandAll and
 * isStages, so lj must run first.
 */
using System;
using EvdeFen.Sql;

namespace cos210O
{
	internal class SearchOperation : SearchOperationBase, IOperation
	{
		private string tableName;
		private bool expandAll;
		private string projectId;
		private int pageSize;
		private EvdeFen.Sql.SqlParser parser;
		/// <summary>
		/// True when the request gives a primary key value. tl then returns false, and the response
		/// is read at /json instead of /json/value.
		/// </summary>
		internal bool singleEntity;

		public void lj(OperationContext context)
		{
			((TableOperationBase)this).H(context);
			RequestSetup.v((TableOperationBase)this, context, cze);
			czj = "JSON";
			// PageSize defaults to 1000 and sets the offset step in A when all columns are
			// expanded.
			this.pageSize = czi.gj("PageSize", 1000);
			P = new ProjectQueryBuilder();
			this.parser = ContextAccessors.GetQuery(context);
			tableName = this.parser.GetStatement().GetTableName();
			EvdeFen.Sql.TableInfo table = ContextAccessors.GetTable(context);
			projectId = cze.Fj("projectId");
			this.D = true;
			isStages = Bc.DY(tableName, "Stages");
			Wt schema = ContextAccessors.GetColumns(context);

			string url, message;

			if (this.parser.GetSelect().GetCriteria() != null)
			{
				ProjectQueryBuilder.H((EvdeFen.Sql.SqlExpression)this.parser.GetSelect().GetCriteria(), schema, expandColumns);
			}
			cze.RF("setcustompaths", "/json/value");
			if (ContextAccessors.IsNavigation(table))
			{
				// Navigation views decide expandAll through TableOperationBase.E and put ExpandAll
				// into P.
				expandAll = TableOperationBase.E(schema.y(), (EvdeFen.Sql.IDataConnection)czi, this.parser.GetSelect(), false);
				P.G("ExpandAll");
			}
			else
			{
				// The primary key column name is itself read from settings, and then its value is
				// looked up. A non-empty value means one entity is requested.
				singleEntity = !Bc.EE(cze.Fj(cze.Fj("primarykey")));
				// Every /Draft segment is removed, so a url built from Projects{0}/Draft/Tasks
				// reads from Projects{0}/Tasks.
				url = RequestSetup.n(cze, true, false).Replace("/Draft", "");
				if (singleEntity)
				{
					cze.RF("setcustompaths", "/json");
					// A single entity comes back as one object at /json, and D is turned off for
					// it.
					this.D = false;
				}
				else
				{
					czx = "entityhref";
				}
				O = M = url;
			}
			// Without expandAll only the parent keys are added to expandColumns; with it, every
			// column name in the schema is added.
			if (!expandAll)
			{
				expandColumns.J(Bc.ox(ContextAccessors.GetParentKeys(cze)));
			}
			else
			{
				expandColumns.J(ContextAccessors.GetColumnNames(schema.y()));
			}
			P.QQ(Bc.oJ(expandColumns));
			try
			{
				base.T(context);
			}
			catch (Uz ex)
			{
				message = Bc.oV(ex);
				// Only these two not-found texts become Pj; every other Uz is rethrown unchanged.
				if (message.Contains("HTTP protocol error. 404") || message.Contains("[-1, Microsoft.SharePoint.Client.ResourceNotFoundException] Cannot find resource for the request"))
				{
					throw new Pj(message);
				}
				throw ex;
			}
		}

		protected internal override bool tl()
		{
			if (singleEntity)
			{
				return false;
			}
			return base.tl();
		}

		public override gcY<string, string> lN(EvdeFen.Sql.ColumnInfo[] columns, bool firstOption, bool secondOption)
		{
			gcY<string, string> mappings = base.lN(columns, firstOption, secondOption);
			// Stages maps its flattened workflowstatuspage_id and phase_id back to the Linked
			// column names.
			if (isStages)
			{
				mappings.T("workflowstatuspage_id", "LinkedWorkflowStatusPage");
				mappings.T("phase_id", "LinkedPhase");
			}
			string[] keys = ContextAccessors.GetParentKeys(cze);
			if (keys.Length == 0)
			{
				return mappings;
			}
			// Every table with parent keys, except TimeSheets, maps id to its last parent key; for
			// example, Tasks_Calendar maps id to TaskId.
			string lastKey = keys[keys.Length - 1];
			if (!Bc.DY(tableName, "TimeSheets"))
			{
				mappings.T("id", lastKey);
			}
			return mappings;
		}

		protected internal override string x(gcY<string, MetadataColumn> values, EvdeFen.Sql.TableInfo table, double version, bool flag, OperationItem row, string path)
		{
			// Both url builders ignore their arguments and take the url from RequestSetup.G on the
			// settings.
			string url = RequestSetup.G(cze);
			return url;
		}

		protected internal override string lY(EvdeFen.Sql.SqlConditionNode condition, EvdeFen.Sql.TableInfo table, double version)
		{
			string url = RequestSetup.G(cze);
			return url;
		}

		public override void tB()
		{
			// Before the request, expandAll replaces the url with RequestSetup.G, and otherwise
			// Stages gets an expand value built from the parser.
			if (expandAll)
			{
				cze.RF("url", RequestSetup.G(cze));
			}
			else if (isStages)
			{
				cze.RF("expand", ProjectQueryBuilder.H(this.parser));
			}
		}

		public override void eF(OperationItem row)
		{
			if (isStages)
			{
				AddLinkedDetailPages(row);
			}
			// Every row gets projectId from settings before base handling, and Stages rows also
			// get LinkedProjectDetailPages.
			row.RF("projectId", projectId);
			base.eF(row);
		}

		protected internal override void A(OperationItem request, bool flag, gcY<string, string> headers, string path, string query, int count, bool option, int limit, gcY<string, string> parameters, gBj<string> fields)
		{
			if (expandAll)
			{
				// With expandAll the query becomes an offset of l plus pageSize; for example, l =
				// 0 and the default page size give $cdataoffset=1000.
				query = string.Concat("$cdataoffset=", l + this.pageSize);
			}
			if (Bc.DY(tableName, "TimeSheets"))
			{
				// TimeSheets requests always pass a limit of 0.
				limit = 0;
			}
			base.A(request, flag, headers, path, query, count, option, limit, parameters, fields);
		}

		private void AddLinkedDetailPages(OperationItem row)
		{
			int index = 0;
			string pageId;
			TextBuilder builder = new TextBuilder(111);
			while (true)
			{
				// Reads projectdetailpages_0_id, _1_id and so on up to the first empty value. Ids
				// a and b become "a,b" once the trailing comma is cut off, and an empty _0_id
				// writes nothing.
				pageId = row.Fj(string.Concat("projectdetailpages_", index++, "_id"));
				if (Bc.EE(pageId))
				{
					break;
				}
				builder.dk(pageId).dk(",");
			}
			if (builder.H() > 0)
			{
				row.RF("LinkedProjectDetailPages", joP.y(builder, 0, builder.H() - 1));
			}
		}

		/// <summary>
		/// Filled in lj from parent keys or all schema columns and handed to P through QQ.
		/// </summary>
		private gBj<string> expandColumns = new gBj<string>();

		private bool isStages = false;
	}
}
