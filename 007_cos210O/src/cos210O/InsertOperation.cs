/*
 * Runs a SQL INSERT against the service. lj sets the request up through RequestSetup and sends
 * inserts into TimeSheets and Stages to dedicated server calls. For any other table it works out
 * the target URL, then RequestSetup.U runs the insert, wrapped in checkout and check-in when the
 * table is a draft table. u builds each row's link from the statement's columns. gu prefixes the
 * URL handed to the base class with the table URL and any project segment.
 */
using System;
using EvdeFen.Sql;
using EvdeFen.Driver.Integration;
using EvdeFen.Driver.Integration.Authentication.State;
using EvdeFen.Driver.Integration.Operations;
using EvdeFen.Sql.Dom;

namespace cos210O
{
    class InsertOperation : InsertOperationBase, IOperation
    {
		/// <summary>
		/// Set in lj from the table's draft flag; when true, u rejects read-only columns before any
		/// row value is written.
		/// </summary>
		private bool hasCheckInPolicy;
		private string tableUrl;
		private string projectId;

		/// <summary>
		/// Execute an INSERT statement.
		/// </summary>
		/// <param name="pds"></param>
		public void lj(OperationContext pds)
		{
            H(pds);
            RequestSetup.v(this, pds, cze);
			czh = true;
            // Captured after RequestSetup.v has rewritten url, so it holds the service URL that gu
            // later prefixes.
            tableUrl = cze.Fj("url");
			projectId = cze.Fj("projectId");
			czw = false;
            SqlParser conn = ContextAccessors.GetQuery(pds);
            // TimeSheets and Stages inserts are complete after their server call, so
            // RequestSetup.U, with its digest and check-in handling, is skipped for them.
            if (HandleSpecialTables(conn))
            {
                return;
            }

            TableInfo tableInfo = ContextAccessors.GetTable(pds);
            hasCheckInPolicy = ContextAccessors.IsDraft(tableInfo);
            string[] groups1 = Bc.Qa(tableInfo.GetExtraInfo("other:TableHref"), "/");
            string table = groups1[groups1.Length - 1];
            string a1 = RequestSetup.y(cze, false);
            // An INSERT with a SELECT keeps the full table URL for batch processing; a plain
            // INSERT uses the URL without its table segment.
            if (RequestSetup.v(this, conn))
            {
                cze.RF("batch_tablehref", a1);
            }
            else
            {
                // Example: if a1 ends with /Tasks and table is Tasks, A is a1 without /Tasks;
                // string.Replace removes every occurrence, not only the final one.
                A = a1.Replace("/" + table, "");
            }
            
            RequestSetup.U(this, pds, cze);
        }

		/// <summary>
		/// Request construction in batch operations (INSERTs).
		/// </summary>
		/// <param name="parser"></param>
		/// <param name="table"></param>
		/// <param name="returnColumns"></param>
		/// <param name="left"></param>
		/// <param name="right"></param>
		public override void u(SqlParser parser, Wt table, TableInfo returnColumns, string left, gcY<string, ColumnInfo> right)
		{
            if (hasCheckInPolicy)
            {
                ValidateWritableColumns(parser, table);
            }

            foreach (SqlColumn expression in parser.GetStatement().GetColumns())
            {
                // Columns that table.f does not accept, and parent-key columns, are left out of
                // the row values.
                if (!table.f(expression.GetColumnName()) || ContextAccessors.IsParentKey(table, expression))
				{
					continue;
				}
				string text2 = this.s(expression, expression.GetValueExpr().Evaluate());
				h(table.c(expression.GetColumnName()), text2, returnColumns, left, right);
			}
			
            // The link is built once, after all columns have been added, and stored on the
            // request.
            string link = this.D(this.E(table, parser), this.z(returnColumns), "  ", left);
			cze.RF("link", link);
		}

		/// <summary>
		/// Modifies the URL of an INSERT request to be batch-friendly.
		/// </summary>
		/// <param name="verb"></param>
		/// <param name="url"></param>
		/// <param name="responses"></param>
		/// <param name="concurrency"></param>
		/// <returns></returns>
		protected internal override OperationItem[] gu(string verb, string url, gBj<MetadataColumn> responses, double concurrency)
        {
            // The base class receives the stored table URL followed by RequestSetup.o's result:
            // /Projects(guid'id') when the table's href matches Projects{0}, otherwise an empty
            // string.
            OperationItem[] requests = base.gu(tableUrl + RequestSetup.o(I, projectId, url), url, responses, concurrency);
            return requests;
        }
        
        /// <summary>
        /// Checks whether some columns are writeable.
        /// </summary>
        /// <param name="parser"></param>
        /// <param name="requestProps"></param>
        private void ValidateWritableColumns(SqlParser parser, Wt requestProps)
        {
            foreach (SqlColumn expression in parser.GetStatement().GetColumns())
            {
                // Read-only columns are allowed only when they are parent keys or named
                // ParentReference; any other read-only column aborts the whole statement with a
                // 400 error.
                if (requestProps.c(expression.GetColumnName()).GetIsReadonly() && !ContextAccessors.IsParentKey(requestProps, expression) && !Bc.DY(expression.GetColumnName(), "ParentReference"))
                {
                    throw new Uz("400", Bc.QL("Column '{0}' cannot be modified.", expression.GetColumnName()));
                }
            }
        }

		/// <summary>
		/// Handles the tables that are inserted through a dedicated call.
		/// </summary>
		/// <param name="parser"></param>
		/// <returns></returns>
		private bool HandleSpecialTables(SqlParser parser)
        {
            SqlStatement statement = parser.GetStatement();
            
            if (Bc.DY(statement.GetTableName(), "TimeSheets"))
            {
                I.Pu(ServerCallOperation.wg(statement.GetColumns()), cze);
                return true;
            }
            else if (Bc.DY(statement.GetTableName(), "Stages"))
            {
                I.Pu(ServerCallOperation.wB(statement.GetColumns()), cze);
                return true;
            }
            
            return false;
        }
    }
}
