using System;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>
	/// The statement behind a MicrosoftProjectCommand: its data connection (n), its parsed text
	/// (p), its timeout and behaviour; eY tells the command what it needs before it runs (2: an
	/// opened connection, 4: the licence check); lk runs it through the data access.
	/// </summary>
	internal class mc {
		/// <summary>eY: the statement needs an opened connection.</summary>
		internal const int NeedsOpen = 2;
		/// <summary>eY: the licence check runs before the statement.</summary>
		internal const int NeedsLicence = 4;

		private ProjectDataConnectionBase connection;
		private readonly int commandType;
		private readonly string text;
		private SqlParser parser;
		private int timeout;
		private int behavior;
		private IDataStatement statement;

		internal mc(ProjectDataConnectionBase connection, int commandType, string text) {
			this.connection = connection;
			this.commandType = commandType;
			this.text = text;
		}

		/// <summary>The data connection.</summary>
		public ProjectDataConnectionBase n() {
			return connection;
		}

		/// <summary>Binds the statement to another data connection.</summary>
		public void X(ProjectDataConnectionBase value) {
			connection = value;
			statement = null;
		}

		/// <summary>Sets the timeout in seconds.</summary>
		public void p(int value) {
			timeout = value;
		}

		/// <summary>The parsed text.</summary>
		public SqlParser p() {
			if (parser == null && !string.IsNullOrEmpty(text)) {
				parser = new SqlParser(text);
			}
			return parser;
		}

		/// <summary>Takes an already parsed text.</summary>
		public void lu(SqlParser value) {
			parser = value;
		}

		/// <summary>The timeout in seconds.</summary>
		public int T() {
			return timeout;
		}

		/// <summary>Sets the timeout in seconds.</summary>
		public void a(int value) {
			timeout = value;
		}

		/// <summary>What the command needs before the statement runs.</summary>
		public int eY() {
			return NeedsOpen | NeedsLicence;
		}

		/// <summary>Sets the command behaviour flags.</summary>
		public void v(int value) {
			behavior = value;
		}

		/// <summary>The table the statement reads, or null.</summary>
		public SqlTable i() {
			SqlParser parsed = p();
			return parsed == null || parsed.GetStatement() == null ? null : parsed.GetStatement().GetTable();
		}

		/// <summary>Whether the statement calls a stored procedure.</summary>
		public bool D() {
			SqlParser parsed = p();
			return parsed != null && parsed.IsStoredProcedure();
		}

		/// <summary>The statement kept for reuse, or null.</summary>
		public object o() {
			return null;
		}

		/// <summary>Prepares the statement: the text is parsed.</summary>
		public void eR() {
			p();
		}

		/// <summary>Readies the statement on a newly opened connection.</summary>
		public void ex() {
			statement = null;
		}

		/// <summary>Runs the statement with the parameters; its result set.</summary>
		public IResultSet lk(QueryParameterCollection parameters) {
			IDataAccess access = connection.Bq();
			if (statement == null) {
				statement = access.CreateStatement(new SQLQuery(p()));
			}
			return access.ExecuteQuery(statement, parameters, behavior);
		}

		/// <summary>Cancels the statement.</summary>
		public void E() {
			if (statement != null) {
				connection.Bq().CancelQuery(statement);
			}
		}

		/// <summary>Closes the statement.</summary>
		public void eO() {
			if (statement != null) {
				statement.Close();
				statement = null;
			}
		}
	}
}
