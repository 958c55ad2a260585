using System;
using EvdeFen.Driver.Integration;
using EvdeFen.Driver.Integration.Authentication;
using EvdeFen.Driver.Integration.Authentication.State;
using EvdeFen.Driver.Integration.Operations;
using EvdeFen.Sql;
using EvdeFen.Sql.Dom;

namespace cos210O
{
    class RequestSetup
    {
        /// <summary>
        /// Basic setup for the SELECT, UPDATE, INSERT, DELETE operation.
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="request"></param>
        /// <param name="isMetaData"></param>
        static private void SetupRequest(TableOperationBase operation, OperationItem request, bool isMetaData)
        {
            operation.c(false);
            request.RF("useidurl", "false");
            request.RF("format", "JSON");
            request.RF("retryHeaderTimeToWaitName", "Retry-After");
            request.RF("retryHeaderTimeUnit", "second");
            request.RF("contenttype", "application/json;charset=utf-8");
            String theUrl = n(request);            
            request.RF("url", (isMetaData ? theUrl : theUrl + "ProjectServer"));
        }

		/// <summary>
		/// Add common properties in tables that may require them (such as ProjectId, which connects a lot of tables).
		/// </summary>
		/// <param name="conn"></param>
		/// <param name="originalCols"></param>
		/// <param name="request"></param>
		static private void AddCommonProperties(SqlParser conn, ColumnInfo[] originalCols, OperationItem request)
		{
			// pass ProjectID from the 'Projects' table
			if (conn.GetStatement().GetTableName().Equals("Projects") && !Bc.EE(request.Fj("id")))
			{
				request.RF("projectId", request.Fj("id"));
			}
			if (conn.GetStatementType() == StatementType.SELECT && conn.GetSelect().GetCriteria() != null)
			{
				foreach (ColumnInfo ci in H(originalCols, true))
				{
					if (Bc.EE(request.Fj(ci.GetColumnName())))
					{
						request.RF(ci.GetColumnName(), OperationHelpers.HI(conn.GetSelect().GetCriteria(), ci.GetColumnName()));
					}
				}
			}
		}

		/// <summary>
		/// Enable ETags for UPDATE and DELETE operations.
		/// </summary>
		/// <param name="operation"></param>
		/// <param name="request"></param>
		static private void EnableETags(TableOperationBase operation, OperationItem request)
		{
			if (operation is UpdateOperation || operation is DeleteOperation)
			{
                request.RF("useetags", "true");
                operation.E(true);
			}
		}

		/// <summary>
		/// Called by SELECT.
		/// </summary>
		/// <param name="operation"></param>
		/// <param name="pds"></param>
		/// <param name="request"></param>
		public static void v(TableOperationBase operation, OperationContext pds, OperationItem request)
        {
            a(operation, pds, request, false);
        }

        /// <summary>
        /// Called by SELECT.
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="pds"></param>
        /// <param name="request"></param>
        /// <param name="isMetaData"></param>
        public static void a(TableOperationBase operation, OperationContext pds, OperationItem request, bool isMetaData)
        {
            AuthenticationSetup.a(request, ContextAccessors.GetConnection(pds));
            SqlParser conn = ContextAccessors.GetQuery(pds);

            SetupRequest(operation, request, isMetaData);
            if (conn != null && !conn.IsStoredProcedure())
            {
                TableInfo tinfo = OperationHelpers.G(pds, conn.GetStatement().GetTableName(), true);
                Wt wt = OperationHelpers.W(pds, tinfo.GetTableName());
                AddKeyValues(operation, conn, wt, request);

                // Add optional parameters.
                pds.Ph("msp_table_info", tinfo);
                pds.Ph("msp_col_collection", wt);
                request.RF("other:TableKind", tinfo.GetExtraInfo("other:TableKind"));
                request.RF("other:TableHref", tinfo.GetExtraInfo("other:TableHref"));

                string parentTable = tinfo.GetExtraInfo("parentkeys");
                if (!Bc.EE(parentTable))
                {
                    request.RF("parentkeys", parentTable);
                }

                gBj<ColumnInfo> keys = H(wt.y(), false);
                if (keys.RF() > 0)
                {
                    request.RF("primarykey", keys.Pw(0).GetColumnName());
                }
                EnableETags(operation, request);
                AddCommonProperties(conn, wt.y(), request);

                if (v(operation, conn))
                {
                    request.RF("url", n(request));
					if (!Bc.EE(parentTable))
                    {
                        mV op = ContextAccessors.GetConnection(pds).ld();
                        X(pds, op, operation, request);
                    }
                }

				bool projectid = Bc.EE(request.Fj("projectId"));
				if ((projectid) && Bc.DY(tinfo.GetExtraInfo("other:TableParentName"), "Projects"))
				{
                    throw new Uz("500", "ProjectID is required. You can either set it as a connection property, or supply it as part of the query criteria. If set as criteria, ProjectId should not be a branch of an OR operator.");
                }
            }
        }
        
        /// <summary>
        /// Check if there are key expressions set as native columns (e.g. Project.Id = 123), and add them to
        /// request, so the client doesn't need to do the filtering.
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="conn"></param>
        /// <param name="wt"></param>
        /// <param name="request"></param>
        static private void AddKeyValues(TableOperationBase operation, SqlParser conn, Wt wt, OperationItem request)
        {
            for (int i = 0; i < wt.H(); i++)
            {
                string colName = wt.G(i).GetColumnName();
                string valName = "";

                if (operation is InsertOperationBase)
                {
                    valName = OperationHelpers.Hk(conn.GetInsert().GetColumns(), colName);
                }
                else
                {
                    valName = OperationHelpers.HI(conn.GetStatement().GetCriteria(), colName);
                }
                
                if (!Bc.EE(valName))
                {
                    request.RF(colName, valName);
                }
            }
        }

        /// <summary>
        /// Used for the PROCEDURES.
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="operationArgs"></param>
        /// <param name="requestData"></param>
        /// <param name="doAll"></param>
        public static void D(OperationContext operation, OperationItem operationArgs, OperationItem requestData, bool doAll)
        {
            foreach (ColumnInfo origColumnInfo in RequestSetup.H(ContextAccessors.GetColumns(operation).y(), true))
            {
                string columnValue = operationArgs.Fj(origColumnInfo.GetColumnName());
                if (!doAll && origColumnInfo.GetColumnName().Equals("id"))
				{
					Bc.OB(columnValue, Bc.QL("Column '{0}' is required.", origColumnInfo.GetColumnName()));
				}
                requestData.RF(origColumnInfo.GetColumnName(), columnValue);
            }
        }

        /// <summary>
        /// Build the RPC String.
        /// </summary>
        /// <returns>RPC String.</returns>
        public static string G(OperationItem request)
        {
            string fulllURL = n(request, false, false);
            string baseUrl = joP.H(fulllURL, 0, fulllURL.LastIndexOf("/"));
            return baseUrl;
        }

        public static string y(OperationItem requestProperties, bool format)
        {
            return n(requestProperties, format, true);
        }

        /// <summary>
        /// Builds ODATA url, replacing all the {x} with their values.
        /// </summary>
        /// <param name="requestProperties">The OperationItem object containing the url.</param>
        /// <param name="format">True if IDs should be in format (guid'{x}') Input {x} will still stay the same.</param>
        /// <param name="throwOnMissingKey">Not really used properly, but should throw an exxception if the operation requests a key that doesn't exist. (Raw SQL injection)</param>
        /// <returns>The ODATA url.</returns>
        public static string n(OperationItem requestProperties,  bool format, bool throwOnMissingKey)
        {
            string url = requestProperties.Fj("other:TableHref");

            // We may need to replace primary keys as this is used both in SELECT and Execute.
            gBj<string> keys = new gBj<string>();
            keys.J(Bc.ox(ContextAccessors.GetParentKeys(requestProperties)));
            if (format)
            {
                // add zero if it doesn't exist already
                keys.Add(requestProperties.Fj("primarykey"));
                if (!url.Contains("{" + (keys.RF() - 1) + "}"))
				{
					url = url + "{" + (keys.RF()-1) + "}";
				}
			}

            string[] replVal = new string[keys.RF()];
            for (int i = 0; i < keys.RF(); i++)
            {
                var requestVal = requestProperties.Fj(keys.Pw(i));
                if (throwOnMissingKey)
                {
                    Bc.OB(requestVal, Bc.QL("Column '{0}' is required.", keys.Pw(i)));
                }
                replVal[i] = Bc.EE(requestVal) ? "" : "(guid'" + requestVal + "')";
            }
            
            string odataUrl = n(requestProperties) + "ProjectServer/" + Bc.QH(url, replVal);
            return odataUrl;
        }

        /// <summary>
        /// Get the key columns (if searchPrimary is set to true) and the internal key columns.
        /// </summary>
        /// <param name="origColumns"></param>
        /// <param name="searchPrimary"></param>
        /// <returns></returns>
        public static gBj<ColumnInfo> H(ColumnInfo[] origColumns, bool searchPrimary)
        {
            gBj<ColumnInfo> keys = new gBj<ColumnInfo>();
	        foreach (ColumnInfo orig in origColumns)
	        {
	            if (searchPrimary && orig.GetIsKey())
	            {
	                keys.Add(orig);
	            }
	            else if (Bc.GetBoolean(orig.GetExtraInfo("other:internalkey"), false))
	            {
	                keys.Add(orig);
	            }
            }
            return keys;
        }

        /// <summary>
        /// Check if statement is a standard SELECT * FROM, or a patch with WHERE etc. Used when operation is a TableOperationBase
        /// if we return false every update, insert, delete operation would be treaded as a select.
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static bool v(TableOperationBase operation, SqlParser conn)
        {
            if (conn == null)
            {
                return false;
            }
            else if (operation is UpdateOperationBase)
            {
                return conn.GetUpdate() != null && conn.GetUpdate().GetSelect() != null;
            }
            else if (operation is InsertOperationBase)
            {
                return conn.GetInsert() != null && conn.GetInsert().GetSelect() != null;
            }
            else if (operation is DeleteOperationBase)
            {
                return conn.GetDelete() != null && conn.GetDelete().GetSelect() != null;
            }

            return false;
        }

        internal static void U(TableOperationBase operation, OperationContext pds, OperationItem request)
        {
            AuthenticationSetup.f(pds, request);

            // If we do not have any specific ETag, pull it for the given entity and proceed with checkIn.
            TableInfo tinfo = ContextAccessors.GetTable(pds);

            // Only have checkin policies on these operations (i.e., not specific calls for set project checkout etc)
            bool isProject = Bc.DY(tinfo.GetTableName(), "Projects");
            bool isApplicable = ContextAccessors.IsDraft(tinfo) && (!isProject || !(operation is DeleteOperation) && !(operation is InsertOperation));

            if (isApplicable)
            {
                OperationItem[] response = pds.PI(ServerCallOperation.v(), request);
                request.RF("etag", response[0].Fj("etag"));
                request.RF("force", "true");
                // Sometimes specifying force is not enough (dependent on policies), but
                // etag is tricky to use because we need to get a new one after each move operation.
                try
                {
                    ExecuteOperation(operation, pds, request);
                }
                catch (Exception el)
                {
                    // checkin with job name or undodisk to undo changes done by the checkout.
                    pds.Pu(ServerCallOperation.b(), request);
                    if (el is Uz)
                    {
                        throw (Uz)el;
                    }
                    throw new Uz("500", Bc.oV(el));
                }
                pds.Pu(ServerCallOperation.L(), request);
                pds.Pu(ServerCallOperation.b(), request);
            }
            else
            {
                ExecuteOperation(operation, pds, request);
            }

            jcf.U(pds, operation.rowsWritten);
        }

        private static void ExecuteOperation(TableOperationBase operation, OperationContext pds, OperationItem request)
        {
            try
            {
                if (operation is UpdateOperation)
                {
                    ((UpdateOperation)operation).H(pds);
                }
                else if (operation is InsertOperation)
                {
                    ((InsertOperation)operation).b(pds);
                }
                else if (operation is DeleteOperation)
                {
                    ((DeleteOperation)operation).H(pds);
                }
            }
            catch (Uz ex)
            {
                var exMessage = Bc.oV(ex);
                // if this error message is the result, it means the HTTP request is too old; we need to get a new Digest Value
                // when making the next request and discard the current one.
                if (Bc.T(exMessage, "The security validation for this page has timed out.", true))
                {
                    var newEx = new RetryableException(exMessage);
                    ((ProjectDataConnectionBase)pds.Fu("connection")).SetConnectionProperty("_persist_digestheader_expires", "0");
                    throw newEx;
                }
                throw ex;
            }
            finally
            {
                request.RF("postdata", "");
            }
        }

        /// <summary>
        /// Gets the SELECT of a batch operation.
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        private static SqlQueryStatement GetBatchSelect(TableOperationBase operation, SqlParser conn)
        {
            if (operation is InsertOperation)
            {
                return conn.GetInsert().GetSelect();
            }
            else if (operation is UpdateOperation)
            {
                return conn.GetUpdate().GetSelect();
            }
            else if (operation is DeleteOperation)
            {
                return conn.GetDelete().GetSelect();
            }
            else
            {
                throw new Uz("500", "Error handling batch operation");
            }
        }

		/// <summary>
		/// Common batch operation for SELECTS, UPDATES, INSERT, and DELETE.
		/// </summary>
		/// <param name="pds"></param>
		/// <param name="op"></param>
		/// <param name="operation"></param>
		/// <param name="request"></param>
		public static void X(OperationContext pds, mV op, TableOperationBase operation, OperationItem request)
		{
			string projectId = null;
			// Verify and load the provided connection/request
			ProjectDataConnectionBase conn = (ProjectDataConnectionBase)pds.Fu("CONNECTION");
			SqlParser parser = (SqlParser)pds.Fu("QUERY");
			SqlStatement stmt = parser.GetStatement();

			SqlQueryStatement select = GetBatchSelect(operation, parser);
			string[] columns = ContextAccessors.GetParentKeys(request);
			string tableName = select.GetTable().GetName();

			try
			{
				mK ce = op.H(new SqlTable(tableName));
				mo task = new mo(ce, select.GetColumns(), stmt.GetColumns(), stmt.GetTable(), conn);
				op.a(tableName);
				while (ce.el())
				{
					OperationItem req = BuildBatchRequest(pds, ce, task);

					// For some reason the request might contain binary if we don't remove it here.
					foreach (string requiredCol in columns)
					{
						string col = "";
						for (int j = 0; j < task.Q.Length; j++)
						{
							if (Bc.DY(task.O[j].GetColumnName(), requiredCol))
							{
								col = task.u[j];
							}
						}

						// Apparently there is a bug in the use of projectID here, where it changes from task to task.
						// We just expect it to be the same for all.
						if (Bc.DY(requiredCol, "ProjectId"))
						{
							if (Bc.EE(projectId))
							{
								projectId = req.Fj(col);
							}
							else if (!Bc.DY(projectId, req.Fj(col)))
							{
								throw new Uz("500",
									"All statements in a batch operation should be executed on the same Project, and the ProjectId should be the same.");
							}
						}

						req.dg(col);
					}

					op.p(tableName, req);
				}
				
				if (!Bc.EE(projectId))
				{
					request.RF("projectId", projectId);
				}
			}
			catch (Exception el)
			{
				throw new Bh(jKc.U(el));
			}
		}

		/// <summary>
		/// Build the request from the batch operation result set.
		/// </summary>
		/// <param name="pds"></param>
		/// <param name="results"></param>
		/// <param name="task"></param>
		/// <returns></returns>
		private static OperationItem BuildBatchRequest(OperationContext pds, mK results, mo task)
		{
			// This is fairly straight-forward, we take the first page in the batch operation and then get
			// the values (which also are from the first page, hence the method name) from that first page and
			// set column names to their filter-value ('Id' -> '123') before moving to the next page.
			OperationItem req = pds.FR();
			int[] indexes = task.Q;
			// Earler versions have filter-columns -> filter-column value, however, new spec seems to require filter-col-alias -> filter column value, thus we do not need to load
			// the alias array from task.
			for (int i = 0; i < indexes.Length; i++)
            {
				req.RF(task.u[i], results.lw(indexes[i]));
			}

			return req;
		}

		public static string o(OperationContext pds, string col, string tableName)
        {
            TableInfo info = ContextAccessors.FindTable(pds, tableName);
            if (info != null && Bc.T(info.GetExtraInfo("other:TableHref"), "Projects{0}", false))
            {
                Bc.OB(col, Bc.QL("Column '{0}' is required.", "ProjectId"));
                return Bc.QL("/Projects(guid'{0}')", col);
            }

            return "";
        }

        public static string n(OperationItem request)
        {
            return request.Fj("baseurl") + "_api/";
        }

        public static void m(IDataConnection conn, OperationItem request)
        {
            request.RF("useidurl", "false");
            request.RF("useetags", "false");
            string dataUrl = conn.GetConnectionProperty("Url");
            if (!(Bc.EE(dataUrl) || Bc.s(dataUrl, "_api/ProjectData", true)))
            {
                if (!dataUrl.EndsWith("/"))
				{
					dataUrl += "/";
				}
				dataUrl += "_api/ProjectData";
                request.RF("url", dataUrl);
            }
        }
    }
}
