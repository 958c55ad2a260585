using System;
using EvdeFen.Sql;

namespace dcp210L {
	/// <summary>
	/// The statement of a command: parses the command text in the Access dialect, runs it on the
	/// data connection's first data access with the command's parameters, and holds its result.
	/// Running it needs an open connection (flag 2) that passed the licence check (flag 4).
	/// </summary>
	internal class Yf {
		private Xv connection;
		private readonly int commandType;
		private readonly string commandText;
		private SqlParser parser;
		private IDataStatement statement;
		private IResultSet current;
		private int timeout;
		private int behavior;
		private bool storedProcedure;

		public Yf(Xv connection, int commandType, string commandText) {
			this.connection = connection;
			this.commandType = commandType;
			this.commandText = commandText;
		}

		/// <summary>The timeout in seconds.</summary>
		public void E(int timeout) {
			this.timeout = timeout;
			if (statement != null) {
				statement.SetTimeout(timeout);
			}
		}

		/// <summary>The behaviour flags of the next run.</summary>
		public void p(int behavior) {
			this.behavior = behavior;
		}

		/// <summary>Cancels the running query.</summary>
		public void d() {
			if (statement != null) {
				connection.BD().CancelQuery(statement);
			}
		}

		/// <summary>The statement's main table, or null.</summary>
		public SqlTable F() {
			SqlStatement parsed = t() == null ? null : t().GetStatement();
			return parsed == null ? null : parsed.GetTable();
		}

		/// <summary>Runs the statement with the parameters given and returns its result.</summary>
		public IResultSet vY(QueryParameterCollection parameters) {
			SqlParser query = t();
			if (query == null) {
				throw new InvalidOperationException("The command text is empty.");
			}
			IDataAccess access = connection.BD();
			statement = access.CreateStatement(new SQLQuery(query, commandType));
			statement.SetTimeout(timeout);
			statement.SetQueryParameters(parameters);
			current = access.ExecuteQuery(statement, parameters, behavior);
			return current;
		}

		/// <summary>Whether the statement calls a stored procedure.</summary>
		public bool l() {
			return storedProcedure;
		}

		public void l(bool value) {
			storedProcedure = value;
		}

		/// <summary>Whether the parsed statement calls a stored procedure.</summary>
		public bool Q() {
			return commandType == 4 || (t() != null && t().IsStoredProcedure());
		}

		/// <summary>The result the statement still holds, if any.</summary>
		public IResultSet J() {
			return current;
		}

		/// <summary>Closes the statement and drops its result.</summary>
		public void qL() {
			if (statement != null) {
				statement.Close();
				statement = null;
			}
			current = null;
		}

		/// <summary>The parsed command text (parsed once, on first use).</summary>
		public SqlParser t() {
			if (parser == null && !string.IsNullOrEmpty(commandText)) {
				parser = SqlParser.Parse(commandText, connection.GetDbOption(DbOptions.Dialect) as Dialect);
				storedProcedure = Q();
			}
			return parser;
		}

		/// <summary>Prepares the statement: parses its text.</summary>
		public void qT() {
			t();
		}

		/// <summary>The data connection the statement runs on.</summary>
		public Xv y() {
			return connection;
		}

		/// <summary>Binds the statement to another data connection.</summary>
		public void V(Xv connection) {
			this.connection = connection;
			statement = null;
		}

		/// <summary>What running needs: 2, an open connection; 4, the licence check.</summary>
		public int qj() {
			return 2 | 4;
		}

		/// <summary>Takes an already parsed text.</summary>
		public void vm(SqlParser parsed) {
			parser = parsed;
		}

		/// <summary>Prepares again after the statement was bound to another connection.</summary>
		public void qr() {
			statement = null;
			qT();
		}
	}
}
