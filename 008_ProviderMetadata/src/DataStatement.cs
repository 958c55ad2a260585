/*
 * Wraps SQL text and a connection, and builds the underlying statement object lazily on first use:
 * a CallStatement when the command type is 4, otherwise a SqlStatement2. Parameter calls
 * (LogMessage, LogEvent, RecordText) and every run path go through EnsureStatement. BuildExecutor
 * and Prepare create a result set, configure it from the session connection and hand it to Run,
 * which either prepares or executes the statement. Close then releases the prepared handle, the
 * reader and, depending on connection settings, the connection or its session flag.
 */
using System;

namespace ProviderMetadata
{
	internal class DataStatement : EvdeFen.Sql.IDataStatement  {
		#region Variables
		private EvdeFen.Sql.SQLQuery query;
		private int cmdType;
		private MySqlConnection conn;
		private SqlLogger cmdTimeout;
		private MySqlResultSet dataReader;
		private SqlStatement2 cmd;
		private SqlStatement2 procCmd;
		private CallStatement bulkCmd;
		private PreparedStatementResult prepStatement;
		/// <summary>
		/// SetSqlText appends to this buffer rather than replacing it, and the text is read only
		/// once, when EnsureStatement builds the statement.
		/// </summary>
		private ParameterBuilder userQuery = new ParameterBuilder();
		private EvdeFen.Sql.StatementType statementType = EvdeFen.Sql.StatementType.UNKNOWN;
		/// <summary>
		/// Only GetTimeout and SetTimeout read or write this value; -1 is what they report until a
		/// value is set.
		/// </summary>
		private int timeout = -1;
		#endregion
		
		#region Constructor
		public DataStatement(String query, int type, MySqlConnection conn) {
			this.userQuery.Append(query);
			this.cmdType = type;
			this.conn = conn;
			this.cmdTimeout = conn == null ? null : conn.GetLoggerIfEnabled();
		}

		public DataStatement(MySqlConnection conn, EvdeFen.Sql.SQLQuery query) {
			this.query = query;
			this.conn = conn;
			this.cmdTimeout = conn == null ? null : conn.GetLoggerIfEnabled();
		}
		#endregion
		
		#region Public Methods
		public void SetSqlText(String query, int type) {
			this.userQuery.Append(query);
			this.cmdType = type;
		}
		
		public EvdeFen.Sql.IDataConnection GetConnection() {
			return this.conn.GetDataConnection();
		}
		
		public String GetUserStatementId() {
			return "0";
		}
		
		public EvdeFen.Sql.PreparedResult GetPreparedResult() {
			return this.prepStatement;
		}
		
		public EvdeFen.Sql.SQLQuery GetQuery() {
			return this.query;
		}
		
		public void SetQuery(EvdeFen.Sql.SQLQuery value) {
		}
		
		public EvdeFen.Sql.QueryParameterCollection GetQueryParameters() {
			return null;
		}
		
		public void SetQueryParameters(EvdeFen.Sql.QueryParameterCollection value) {
		}
		
		/// <summary>
		/// The order is prepared handle, then reader, then connection. A compressed connection is
		/// closed and dropped; otherwise the session flag that Run sets for SELECT statements is
		/// cleared.
		/// </summary>
		public void Close() {
			if (this.prepStatement != null){
				this.cmd.CloseStatement(this.prepStatement.GetOrdinal());
			}
			if (this.dataReader != null) this.dataReader.FinishAndClose();
			if (this.conn != null) {
				if (this.conn.GetUseCompression()) {
					this.conn.Close();
					this.conn = null;
				} else if (this.conn.GetSessionFlag()) {
					this.conn.SetSessionFlag(false);
				}
			}
			this.prepStatement = null;
		}
		
		public MySqlConnection GetSessionConnection() {
			return this.conn;
		}
		
		public MySqlResultSet GetExecutor() {
			return this.BuildExecutor(false);
		}
		
		public MySqlResultSet BuildExecutor(bool returnRowsAffected) {
			// Type 4 picks the stored-procedure reader, matching the CallStatement that
			// EnsureStatement creates for the same type.
			if (this.cmdType == 4) {
				this.dataReader = new StoredProcResultSet(null, this.conn);
			} else {
				this.dataReader = new MySqlResultSet(null, this.conn);
			}
			this.dataReader.SetTinyIntAsBool(this.GetSessionConnection().GetConvertZeroDates());
			this.dataReader.SetNullableBlobs(this.GetSessionConnection().GetConvertDateTimeToGmt());
			// Run fills dataReader in place, so the reader returned here holds the execution
			// result.
			this.Run(false, returnRowsAffected);
			return this.dataReader;
		}
		
		public void Execute(ExecutionRequest registrar) {
			this.EnsureStatement();
			this.cmd.ExecuteBatch(registrar);
		}
		
		public EvdeFen.Sql.PreparedResult Prepare() {
			// Unlike BuildExecutor, the reader is given this statement rather than null.
			this.dataReader = new MySqlResultSet(this, this.conn);
			this.dataReader.SetTinyIntAsBool(this.GetSessionConnection().GetConvertZeroDates());
			this.dataReader.SetNullableBlobs(this.GetSessionConnection().GetConvertDateTimeToGmt());
			this.Run(true, false);
			// The prepared result combines column metadata converted from the reader with the
			// reader's current row.
			this.prepStatement = new PreparedStatementResult(EvdeFen.Sql.InfoUtilities.ConvertToMetaInfos(this.dataReader.GetMetadata()), null, this.dataReader.GetCurrentRow());
			return this.prepStatement;
		}
		
		public int ExecuteUpdate() {
			MySqlResultSet reader = this.GetExecutor();
			// A reader that is not in a result state yields 0 rather than a row count.
			if (reader.IsInResultState()) {
				return reader.GetRowsAffected();
			} else {
				return 0;
			}
		}
		
		public void LogMessage(String name, int direction, String paramType) {
			// Kind 1 carries the caller's direction; LogEvent uses kind 2 with direction -1.
			this.AddModifier(1, direction, name, paramType);
		}
		
		public void LogEvent(String name) {
			this.AddModifier(2, -1, name, null);
		}
		
		public void FlushLog() {
			if (this.cmd != null) this.cmd.ResetParameters();
		}
		
		public void SetStatementType(EvdeFen.Sql.StatementType type) {
			this.statementType = type;
		}
		#endregion
		
		#region Private Methods
		private void AddModifier(int modifierType, int direction, String name, String paramType) {
			this.EnsureStatement();
			this.cmd.AddParameter(modifierType, direction, name, paramType);
		}
		
		public void RecordText(String value) {
			this.EnsureStatement();
			this.cmd.AddNameParameter(value);
		}
		
		/// <summary>
		/// Built once: text appended and a type set after the first call never reach the existing
		/// statement.
		/// </summary>
		private void EnsureStatement() {
			if (this.cmd == null) {
				if (this.cmdType == 4) {
					this.bulkCmd = new CallStatement();
					this.bulkCmd.Initialize(this.conn.GetSession(), this.userQuery.GetText(), this.cmdTimeout);
					this.cmd = this.bulkCmd;
				} else {
					this.procCmd = new SqlStatement2();
					this.procCmd.Initialize(this.conn.GetSession(), this.userQuery.GetText(), this.cmdTimeout);
					this.cmd = this.procCmd;
				}
			}
		}
		
		private void Run(bool prepare, bool returnRowsAffected) {
			this.EnsureStatement();
			try {
				// Unless compression is in use, the reader is closed before the run; any failure
				// is rethrown as a DataAccessException with the formatted original.
				if (!this.conn.GetUseCompression()) this.dataReader.Close();
			} catch (Exception e) {
				throw new DataAccessException("Statement", ExceptionFormatter.Format(e));
			}
			// SELECT statements mark the session, and Close later clears that mark.
			if (this.statementType == EvdeFen.Sql.StatementType.SELECT) {
				this.conn.SetSessionFlag(true);
			}
			if (prepare) {
				this.cmd.Prepare(this.dataReader);
			} else {
				this.cmd.ExecuteAndClose(this.dataReader, returnRowsAffected);
			}
		}
		#endregion
		
		#region Other
		public String GetSqlText() {
			return this.userQuery.GetText();
		}
		
		public int GetTimeout() {
			return this.timeout;
		}
		
		public void SetTimeout(int value) {
			this.timeout = value;
		}
		
		/// <summary>
		/// Pass-through and disable-threading always report true; their setters ignore the value
		/// passed.
		/// </summary>
		public bool GetQueryPassThrough() {
			return true;
		}
		
		public void SetQueryPassThrough(bool value) {
			
		}

		public bool GetDisableThreading() {
			return true;
		}

		public void SetDisableThreading(bool value) {
		}
		#endregion
	}
}
