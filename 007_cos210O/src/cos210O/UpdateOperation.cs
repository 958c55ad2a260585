/*
 * Sends an update for one table. lj records the base url, the project id, and whether the target
 * is Projects. It takes an optional HTTP method from the table's other:updateHttpMethod, accepts
 * 204 as success, and starts the request. u builds the request body values and the link text from
 * the statement's columns. x and lY build the target url, appending /Draft for Projects. gu reads
 * the response from a url rebuilt from baseUrl and projectId.
 */
using System;
using EvdeFen.Sql;

namespace cos210O
{
	internal class UpdateOperation : UpdateOperationBase, IOperation
	{
		public void lj(OperationContext context)
		{
			((TableOperationBase)this).H(context);
			RequestSetup.v((TableOperationBase)this, context, cze);
			// An update answers with 204 No Content, so that status is the one listed as a valid
			// write status.
			cze.RF("validwritestatuscodes", "204");
			czh = true;
			baseUrl = cze.Fj("url");
			projectId = cze.Fj("projectId");
			EvdeFen.Sql.SqlParser parser = ContextAccessors.GetQuery(context);
			isProjects = Bc.DY(parser.GetStatement().GetTableName(), "Projects");
			// Only tables that declare a method, TimeSheets with PATCH in ListTablesOperation,
			// replace the inherited M.
			string updateMethod = ContextAccessors.GetTable(context).GetExtraInfo("other:updateHttpMethod");
			if (!Bc.EE(updateMethod))
			{
				M = updateMethod;
			}
			RequestSetup.U((TableOperationBase)this, context, cze);
		}

		public override void u(EvdeFen.Sql.SqlParser parser, Wt schema, EvdeFen.Sql.TableInfo table, string prefix, gcY<string, EvdeFen.Sql.ColumnInfo> columns)
		{
			EvdeFen.Sql.SqlColumn column;
			string value, link;
			EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> enumerator = parser.GetStatement().GetColumns().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					column = enumerator.Current;
					// Columns missing from the schema, and columns the ContextAccessors.H check rejects, are
					// not sent.
					if (!schema.f(column.GetColumnName()) || ContextAccessors.IsParentKey(schema, column))
					{
						continue;
					}
					// Each remaining column's evaluated value is formatted by s and added through
					// h.
					value = this.s(column, column.GetValueExpr().Evaluate());
					h(schema.c(column.GetColumnName()), value, table, prefix, columns);
				}
			}
			finally
			{
				if (enumerator != null)
					((System.IDisposable)enumerator).Dispose();
			}
			link = this.D(this.E(schema, parser), this.z(table), "  ", prefix);
			// Stages' linked columns carry the /Id path forms that ListColumnsOperation gave them.
			// Here the suffix is dropped, so Phase/Id becomes Phase in the link text.
			if (Bc.DY(parser.GetStatement().GetTableName(), "Stages") && link.Length > 0)
			{
				link = link.Replace("Phase/Id", "Phase");
				link = link.Replace("WorkFlowStatusPage/Id", "WorkFlowStatusPage");
				link = link.Replace("ProjectDetailPages/Id", "ProjectDetailPages");
			}
			cze.RF("link", link);
		}

		protected internal override OperationItem[] gu(string url, string content, gBj<MetadataColumn> fields, double version)
		{
			OperationItem[] rows = base.gu(baseUrl + RequestSetup.o(I, projectId, content), content, fields, version);
			return rows;
		}

		protected internal override string x(gcY<string, MetadataColumn> values, EvdeFen.Sql.TableInfo table, double version, bool flag, OperationItem row, string path)
		{
			// The row is optional. When present, it gets projectId and goes through RequestSetup.D
			// before the url is built.
			if (row != null)
			{
				row.RF("projectId", projectId);
				RequestSetup.D(I, row, cze, true);
			}
			string url = RequestSetup.y(cze, true);
			if (isProjects)
			{
				// Updates to Projects go to the draft entity, so /Draft is appended to the url.
				url += "/Draft";
			}
			return url;
		}

		protected internal override string lY(EvdeFen.Sql.SqlConditionNode condition, EvdeFen.Sql.TableInfo table, double version)
		{
			string url = RequestSetup.y(cze, true);
			if (isProjects)
			{
				url += "/Draft";
			}
			return url;
		}

		/// <summary>
		/// Taken from the url setting in lj and used as the prefix of the url that gu reads from.
		/// </summary>
		private string baseUrl;

		private string projectId;

		/// <summary>
		/// Set in lj when the statement's table is Projects, and read by both url builders.
		/// </summary>
		private bool isProjects;
	}
}
