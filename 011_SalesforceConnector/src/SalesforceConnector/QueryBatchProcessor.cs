/*
 * Runs a bulk query through batch jobs and returns results one page at a time. On a first call it
 * validates the input, creates or looks up a job, submits or looks up batches, closes a job it
 * created, and picks the first result of a completed batch; later calls read the rows@next token
 * instead. Pending batches and result ids are packed into a next-page token, and that token and
 * the chosen job, batch and result ids travel in the shared parameters row to NextPageHandler.
 * Checks routed through ReportError throw only when skiperrors is off.
 */
namespace SalesforceConnector {
	using System;

    internal class QueryBatchProcessor : SalesforceStatementProcessor, ICommand {
        
        void ICommand.Execute(CommandContext context) { ProcessRequest(context); }
        public void ProcessRequest(CommandContext context) {
            // ExecutionContext and parameters are instance state that every helper below reads, so
            // they are set before anything else.
            ExecutionContext = context;
            skipErrors = StringUtil.GetBoolean(ExecutionContext.GetInput("skiperrors"), false);
            parameters = ExecutionContext.CreateRow();
            StringUtil.NC(ExecutionContext.GetInputItem(), parameters, false);
            string batchId = ExecutionContext.GetInput("batchid");
            string resultId = ExecutionContext.GetInput("resultid");
            string nextPage = ExecutionContext.GetInput("rows@next");
            // A rows@next value means this call continues an earlier one, so validation and job
            // setup are skipped.
            if (!StringUtil.IsNullOrEmpty(nextPage)) {
                nextPage = ResumeFromNextPage(resultId, nextPage);
            }
            else {
                ValidateInput();
                string jobId = GetOrCreateJob();
                NameDictionary<string, string> batches = GetBatchStates(jobId, batchId);
                // The job is closed right after its batches are listed, before any results are
                // fetched. CloseJob does nothing when the caller passed its own jobid.
                CloseJob(jobId);
                nextPage = CollectCompletedResults(resultId, batches, jobId);
            }
            // The token is empty when nothing is left. NextPageHandler receives it with the
            // resultid, batchid and jobid placed in parameters.
            parameters.SetValue("nextpage", nextPage);
            context.ExecuteCommand(new NextPageHandler(), parameters);
        }

        private void ValidateInput() {
            string chunkSize = ExecutionContext.GetInput("chunksize");
            string batchId = ExecutionContext.GetInput("batchid");
            string jobId = ExecutionContext.GetInput("jobid");
            string query = ExecutionContext.GetInput("query");
            // Input is checked only when the job and batch pair is incomplete. When both are
            // given, the query and chunk size are not checked here.
            if (StringUtil.IsNullOrEmpty(batchId) || StringUtil.IsNullOrEmpty(jobId)) {
                if (StringUtil.IsNullOrEmpty(query)) {
                    throw new ApiException("Query batch invalid input", "Query or BatchId and JobId should be specified : order to execute this stored procedure.");
                }
                ValidateQuery();
                // A missing or non-numeric chunksize becomes -1 and is rejected, so it must be
                // given. 0 passes and is not treated as chunked later, while 250001 fails.
                if (StringUtil.GetInteger(chunkSize, -1) < 0 || StringUtil.GetInteger(chunkSize, -1) > 250000) {
                    throw new ApiException("Query batch invalid input", "ChunkSize should be an integer equal or greater than 0 and equal or lower than 250 000.");
                }
            }
        }

        private void ValidateQuery() {
            string query = ExecutionContext.GetInput("Query");
            if (StringUtil.IsNullOrEmpty(query)) {
                return;
            }
            // Every exception in this block, including the ApiExceptions thrown inside it, is
            // rethrown as a new Query Validation ApiException carrying the error message text.
            try {
                EvdeFen.Sql.SqlParser parser = EvdeFen.Sql.SqlParser.Parse(query);
                if (parser.GetStatementType() != EvdeFen.Sql.StatementType.SELECT) {
                    throw new ApiException("Query Validation", "Invalid SELECT statement");
                }
                // objectName set here is what GetOrCreateJob uses when it creates a job.
                objectName = parser.GetStatement().GetTableName();
                if (StringUtil.IsNullOrEmpty(objectName)) {
                    throw new ApiException("Query Validation", "Invalid SELECT statement, table missing.");
                }
                EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns = parser.GetStatement().GetColumns();
                // Only a lone * is expanded. A * mixed with named columns reaches ValidateColumns
                // and is rejected there.
                if (columns.Size() == 1 && columns.Get(0) is EvdeFen.Sql.SqlWildcardColumn) {
                    ExpandWildcardColumns(objectName, query);
                }
                else {
                    ValidateColumns(columns);
                }
            }
            catch (Exception ex) {
                throw new ApiException("Query Validation", StringUtil.GetErrorMessage(ex));
            }
        }

        private void ExpandWildcardColumns(string tableName, string query) {
            // Connection is assigned from the context before the column lookup.
            Connection = (EvdeFen.Sql.IDataConnection)ExecutionContext.GetObject("connection");
            string columnList = "";
            foreach (EvdeFen.Sql.ColumnInfo column in GetColumnInfos(tableName)) {
                string columnName = column.GetColumnName();
                if (columnList.Length > 0) {
                    columnList += ", ";
                }
                columnList += columnName;
            }
            // Replace substitutes every '*' in the text, so SELECT * FROM Account with columns Id
            // and Name becomes SELECT Id, Name FROM Account. The result overrides the query in
            // parameters, which later becomes the batch body.
            query = query.Replace("*", columnList);
            parameters.SetValue("query", query);
        }

        private void ValidateColumns(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> columns) {
            EvdeFen.Sql.SqlCollectionEnum<EvdeFen.Sql.SqlColumn> enumerator = columns.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    EvdeFen.Sql.SqlColumn column = enumerator.Current;
                    if (column is EvdeFen.Sql.SqlConstantColumn || column is EvdeFen.Sql.SqlFormulaColumn || column is EvdeFen.Sql.SqlWildcardColumn) {
                        throw new ApiException("Query Validation", "Only column names are allowed : SELECT statement. Do not add constants or formulas as columns. You must use * or column names, not both at the same time.");
                    }
                }
            }
            finally {
                if (enumerator != null) {
                    ((IDisposable)enumerator).Dispose();
                }
            }
        }

        private string GetOrCreateJob() {
            DataRow2[] jobs;
            string jobId = parameters.GetValue("jobid");
            DataRow2 request = ExecutionContext.CreateRow();
            // The request starts as a copy of all parameters, so input values ride along with the
            // fields set below.
            StringUtil.NC(parameters, request, false);
            if (StringUtil.IsNullOrEmpty(jobId)) {
                request.SetValue("action", operation);
                request.SetValue("contenttype", contentType);
                request.SetValue("objectname", objectName);
                jobs = ExecutionContext.ExecuteForRows(new BatchCreateRequest(), request);
            }
            else {
                request.SetValue("id", jobId);
                jobs = ExecutionContext.ExecuteForRows(new JobLookupRequest(), request);
            }
            // Only the first returned row is read, and its id replaces jobId. A response with no
            // id leaves jobId empty when errors are skipped.
            if (jobs != null && jobs.Length > 0) {
                int failedBatches = StringUtil.GetInteger(jobs[0].GetValue("numberbatchesfailed"), 0);
                int failedRecords = StringUtil.GetInteger(jobs[0].GetValue("numberrecordsfailed"), 0);
                jobId = jobs[0].GetValue("id");
                if (failedBatches > 0 || failedRecords > 0) {
                    // The message depends on the id from the response, not on whether a job was
                    // requested by id.
                    ReportError("Query Batch", string.Concat(new object[] {
                        StringUtil.IsNullOrEmpty(jobId) ? "Failed to create job." : "Specified job failed.",
                        " Number of batches failed:",
                        failedBatches,
                        ". Number of records failed:",
                        failedRecords
                    }));
                }
            }
            else {
                // With skiperrors on, this returns the requested jobid unchanged, or an empty
                // value when none was given.
                ReportError("Query Batch", StringUtil.IsNullOrEmpty(jobId) ? "Failed to create job." : "Failed to get specified job");
            }
            return jobId;
        }

        private NameDictionary<string, string> GetBatchStates(string jobId, string batchId) {
            return QueryBatchStates(jobId, batchId, false);
        }

        /// <summary>
        /// With no batchId, submits the query as a new batch and lists every batch of the job; with
        /// a batchId, reports only that batch. Returns a map from batch id to state for each
        /// reported batch.
        /// </summary>
        private NameDictionary<string, string> QueryBatchStates(string jobId, string batchId, bool allowNotProcessed) {
            string chunkedBatchId = "";
            NameDictionary<string, string> states = new NameDictionary<string, string>();
            DataRow2 request = ExecutionContext.CreateRow();
            StringUtil.NC(parameters, request, false);
            request.SetValue("jobid", jobId);
            if (StringUtil.IsNullOrEmpty(batchId)) {
                request.SetValue("id", jobId);
                request.SetValue("contenttype", contentType);
                request.SetValue("action", operation);
                // The query travels as the batch content under aggregate.
                request.SetValue("aggregate", request.GetValue("query"));
                DataRow2[] createdBatches = ExecutionContext.ExecuteForRows(new BatchListRequest(), request);
                try {
                    // A fixed ten-second pause follows the submission, and an interruption is
                    // swallowed.
                    System.Threading.Thread.Sleep(10000);
                }
                catch (Exception) {
                }
                // With chunking, the first created batch is treated as the parent. Its state is
                // polled through the batchId path, which allows NOTPROCESSED, until it reads
                // NOTPROCESSED, with no pause between polls. In that recursive call chunkedBatchId
                // is empty, so the parent's own state is returned under its id.
                if (StringUtil.GetInteger(parameters.GetValue("chunksize"), 0) > 0 && createdBatches != null && createdBatches.Length > 0) {
                    chunkedBatchId = createdBatches[0].GetValue("id");
                    string chunkedState = createdBatches[0].GetValue("state");
                    while (!StringUtil.EqualsIgnoreCase(chunkedState, "NOTPROCESSED")) {
                        chunkedState = QueryBatchStates(jobId, chunkedBatchId, true).U(chunkedBatchId);
                    }
                }
            }
            else {
                request.SetValue("batchid", batchId);
            }
            DataRow2[] batches = ExecutionContext.ExecuteForRows(new BatchStatusRequest(), request);
            // An empty status list always throws, even with skiperrors on, after the job is
            // closed.
            if (batches == null || batches.Length == 0) {
                CloseJob(jobId);
                throw new ApiException("Query Batch", StringUtil.IsNullOrEmpty(batchId) ? "Failed to create batch." : "Failed to get specified batch.");
            }
            foreach (DataRow2 batch in batches) {
                string state = batch.GetValue("state");
                string id = batch.GetValue("id");
                // The chunked parent is left out of the returned states, so only its child batches
                // are collected.
                if (!StringUtil.EqualsIgnoreCase(chunkedBatchId, id)) {
                    // FAILED, NOTPROCESSED outside the polling case, or any failed record is
                    // reported. When errors are skipped, the batch is still added to the states.
                    if (StringUtil.EqualsIgnoreCase(state, "FAILED") || (StringUtil.EqualsIgnoreCase(state, "NOTPROCESSED") && !allowNotProcessed) || StringUtil.GetInteger(batch.GetValue("numberrecordsfailed"), 0) > 0) {
                        ReportError("Query Batch", "Batch failed with state: " + state + ". State message:" + batch.GetValue("StateMessage"));
                    }
                    states.Nv(id, state);
                }
            }
            return states;
        }

        private ObjectList<string> GetResultIds(string jobId, string batchId, string resultId) {
            ObjectList<string> resultIds = new ObjectList<string>();
            DataRow2 request = ExecutionContext.CreateRow();
            StringUtil.NC(parameters, request, false);
            if (StringUtil.IsNullOrEmpty(resultId)) {
                request.SetValue("jobid", jobId);
                request.SetValue("batchid", batchId);
                DataRow2[] results = ExecutionContext.ExecuteForRows(new BatchResultRequest(), request);
                if (results != null && results.Length > 0) {
                    foreach (DataRow2 result in results) {
                        // A row without an id falls back to its result value. An id that is still
                        // empty is added anyway and reported.
                        string id = !StringUtil.IsNullOrEmpty(result.GetValue("id")) ? result.GetValue("id") : result.GetValue("result");
                        resultIds.Add(id);
                        if (StringUtil.IsNullOrEmpty(id)) {
                            ReportError("Batch Query", "Batch result failed. Error:" + result.GetValue("Errors_Message"));
                        }
                    }
                }
                else {
                    ReportError("Query Batch", "Failed to get results for batch:" + batchId);
                }
            }
            else {
                // A given resultId is used as is, whatever the batch.
                resultIds.Add(resultId);
            }
            return resultIds;
        }

        private void CloseJob(string jobId) {
            // Only a job created in this call is closed, and at most once. A failed close is
            // ignored and leaves jobClosed false, so a later call retries.
            if (StringUtil.IsNullOrEmpty(ExecutionContext.GetInput("jobid")) && !jobClosed) {
                try {
                    parameters.SetValue("id", jobId);
                    ExecutionContext.ExecuteForRows(new JobCloseRequest(), parameters);
                    jobClosed = true;
                }
                catch (Exception) {
                }
            }
        }

        /// <summary>
        /// Reads the token built by CollectCompletedResults. A token with Results serves its first
        /// result id now: for J|Resultsb2;r2,r3 the resultid becomes r2, the jobid J and the
        /// batchid comes from Resultsb2, and consumed is r2,. With one id left, consumed covers the
        /// whole J|Resultsb2;r3 part. A token with only Batches rebuilds the batch-to-state map and
        /// looks for the next completed batch.
        /// </summary>
        private string ResumeFromNextPage(string resultId, string nextPage) {
            string batchPrefix = "";
            string remainingResults = "";
            string consumed = "";
            NameDictionary<string, string> batches = new NameDictionary<string, string>();
            string[] parts = StringUtil.dL(nextPage, "|");
            if (nextPage.Contains("Results")) {
                // A three-part token holds both pending batches and results, and its results
                // section is the third part.
                string[] resultParts = StringUtil.dL(parts.Length == 3 ? parts[2] : parts[1], ";");
                batchPrefix = resultParts[0];
                for (int index = 0; index < StringUtil.dL(resultParts[1], ",").Length; index++) {
                    if (index == 0) {
                        resultId = StringUtil.dL(resultParts[1], ",")[0];
                        parameters.SetValue("resultid", resultId);
                        parameters.SetValue("jobid", parts[0]);
                        parameters.SetValue("batchid", StringUtil.YQ(batchPrefix, "Results", ""));
                    }
                    else {
                        remainingResults += remainingResults.Length == 0 ? "Results" + batchPrefix + "|" + StringUtil.dL(resultParts[1], ",")[index] : "," + StringUtil.dL(resultParts[1], ",")[index];
                    }
                }
                consumed = remainingResults.Length > 0 ? resultId + "," : (parts.Length == 3 ? "" : parts[0]) + "|" + batchPrefix + ";" + resultId;
                nextPage = StringUtil.YQ(nextPage, consumed, "");
            }
            else {
                // Each batch entry has the form batchId;state, as written by
                // CollectCompletedResults.
                string[] batchEntries = StringUtil.dL(StringUtil.YQ(parts[1], "Batches", ""), ",");
                for (int index = 0; index < batchEntries.Length; index++) {
                    batches.Nv(StringUtil.dL(batchEntries[index], ";")[0], StringUtil.dL(batchEntries[index], ";")[1]);
                }
                nextPage = CollectCompletedResults(resultId, batches, parts[0]);
            }
            return nextPage;
        }

        private string CollectCompletedResults(string resultId, NameDictionary<string, string> batches, string jobId) {
            string batchId = "";
            string state = "";
            string remainingResults = "";
            bool refreshStates = false;
            // Scans until some batch reads COMPLETED. The first pass trusts the stored states;
            // later passes fetch fresh states for unfinished batches, which can throw through
            // ReportError on a failed batch. The loop condition tests the state of the last batch
            // examined.
            while (!StringUtil.EqualsIgnoreCase(state, "COMPLETED")) {
                KeyEnumerator keys = batches.D();
                while (keys.dB()) {
                    batchId = (string)keys.dN();
                    state = batches.U(batchId);
                    if (!StringUtil.EqualsIgnoreCase(state, "COMPLETED") && refreshStates) {
                        state = this.GetBatchStates(jobId, batchId).U(batchId);
                    }
                    if (StringUtil.EqualsIgnoreCase(state, "COMPLETED")) {
                        // The completed batch is removed before its results are read, so it is
                        // left out of the token. The break below limits each call to one batch.
                        batches.k(batchId);
                        ObjectList<string> resultIds = this.GetResultIds(jobId, batchId, resultId);
                        for (int index = 0; index < resultIds.n(); index++) {
                            // The first result id is served now through parameters. The rest are
                            // queued in remainingResults as Results<batchId>;id,id.
                            if (index == 0) {
                                parameters.SetValue("resultid", resultIds.D(0));
                                parameters.SetValue("batchid", batchId);
                                parameters.SetValue("jobid", jobId);
                            }
                            else {
                                remainingResults += remainingResults.Length == 0 ? "Results" + batchId + ";" + resultIds.D(index) : "," + resultIds.D(index);
                            }
                        }
                        break;
                    }
                }
                refreshStates = true;
            }
            // The token is built in order: J|Batches plus the first batchId;state, a comma before
            // each further entry, then a | section with the queued results, led by jobId when
            // builder.x() is zero. An example is J|Batchesb1;InProgress|Resultsb2;r2,r3, and with
            // nothing pending the token is empty.
            TextBuilder builder = new TextBuilder();
            KeyEnumerator remainingKeys = batches.D();
            while (remainingKeys.dB()) {
                batchId = (string)remainingKeys.dN();
                string entry = batchId + ";" + batches.U(batchId);
                builder.du(builder.x() == 0 ? jobId + "|Batches" + entry : "," + entry);
            }
            builder.du(remainingResults.Length == 0 ? "" : (builder.x() == 0 ? jobId : "") + "|" + remainingResults);
            return builder.ToString();
        }

        /// <summary>
        /// Throws only when skiperrors is off; otherwise the caller carries on with the values it
        /// has.
        /// </summary>
        private void ReportError(string title, string message) {
            if (!skipErrors) {
                throw new ApiException(title, message);
            }
        }

        public string GetSourceName() {
            return null;
        }

        private readonly string contentType = "CSV";

        private readonly string operation = "query";

        /// <summary>
        /// Set once a close succeeds, so CloseJob issues at most one successful close per instance.
        /// </summary>
        private bool jobClosed = false;

        private bool skipErrors = false;

        /// <summary>
        /// Filled by ValidateQuery, and stays empty whenever ValidateQuery does not run.
        /// </summary>
        private string objectName = "";

        /// <summary>
        /// Copy of the input row that every helper reads. It finally carries the ids and nextpage
        /// to NextPageHandler.
        /// </summary>
        private DataRow2 parameters;
    }
}
