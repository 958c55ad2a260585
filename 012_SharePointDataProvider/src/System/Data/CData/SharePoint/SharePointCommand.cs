using System.Data.Common;
using EvdeFen.Sql;
using SharePointDataProvider;

namespace System.Data.CData.SharePoint {
	/// <summary>
	/// A SQL statement run on a SharePointConnection through its data-access chain.
	/// </summary>
	public class SharePointCommand : DbCommand {
		SharePointConnection connection;
		SharePointTransaction transaction;
		readonly DbParameterCollection parameters = new SharePointParameterCollection();

		public SharePointCommand() {
		}

		public SharePointCommand(string commandText) {
			CommandText = commandText;
		}

		public SharePointCommand(string commandText, SharePointConnection connection) {
			CommandText = commandText;
			this.connection = connection;
		}

		public override string CommandText { get; set; }

		public override int CommandTimeout { get; set; }

		public override CommandType CommandType { get; set; }

		public override bool DesignTimeVisible { get; set; }

		public override UpdateRowSource UpdatedRowSource { get; set; }

		public new SharePointConnection Connection {
			get { return connection; }
			set { connection = value; }
		}

		protected override DbConnection DbConnection {
			get { return connection; }
			set { connection = (SharePointConnection)value; }
		}

		protected override DbParameterCollection DbParameterCollection {
			get { return parameters; }
		}

		protected override DbTransaction DbTransaction {
			get { return transaction; }
			set { transaction = (SharePointTransaction)value; }
		}

		public override void Cancel() {
		}

		public override void Prepare() {
		}

		protected override DbParameter CreateDbParameter() {
			return new SharePointParameter();
		}

		IResultSet Run(CommandBehavior behavior) {
			if (connection == null) {
				throw new InvalidOperationException("The command has no connection.");
			}
			IDataAccess access = connection.GetDataAccess();
			IDataStatement statement = access.CreateStatement(new SQLQuery(new SqlParser(CommandText)));
			QueryParameterCollection queryParameters = new QueryParameterCollection();
			foreach (DbParameter p in parameters) {
				queryParameters.Add(new QueryParameter(p.ParameterName, p.Value));
			}
			return access.ExecuteQuery(statement, queryParameters, (int)behavior);
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) {
			return new SharePointDataReader(Run(behavior), "SchemaTable", (int)behavior);
		}

		public override int ExecuteNonQuery() {
			IResultSet result = Run(CommandBehavior.Default);
			int affected = result == null ? -1 : result.GetRowsAffected();
			if (result != null) {
				result.Close();
			}
			return affected;
		}

		public override object ExecuteScalar() {
			using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default)) {
				return reader.Read() ? reader.GetValue(0) : null;
			}
		}
	}
}
