using System.ComponentModel;
using System.Data.Common;
using EvdeFen.Sql;
using SharePointDataProvider;

namespace System.Data.CData.SharePoint {
	/// <summary>
	/// A connection to a SharePoint site. Open checks the licence (the runtime key, RTK);
	/// behind the check it creates the data connection with the connection string's settings and
	/// the data-access chain of SharePointProviderRegistry.
	/// </summary>
	public class SharePointConnection : ConnectionBase {
		string connectionString = "";
		ConnectionState state = ConnectionState.Closed;
		ConnectionInfo dataConnection;
		IDataAccess dataAccess;

		public SharePointConnection() {
		}

		public SharePointConnection(string connectionString) {
			ConnectionString = connectionString;
		}

		public override string ConnectionString {
			get { return connectionString; }
			set { connectionString = value ?? ""; }
		}

		public override string Database {
			get { return "CData"; }
		}

		public override string DataSource {
			get { return Builder().URL; }
		}

		public override string ServerVersion {
			get { return ""; }
		}

		public override ConnectionState State {
			get { return state; }
		}

		SharePointConnectionStringBuilder Builder() {
			return new SharePointConnectionStringBuilder(connectionString);
		}

		/// <summary>
		/// Opens the connection once the licence check has passed.
		/// </summary>
		public override void Open() {
			if (state == ConnectionState.Open) {
				return;
			}
			SharePointConnectionStringBuilder builder = Builder();
			if (LicenseValidator.Validate(builder.RTK) != 0) {
				throw new LicenseException(typeof(SharePointConnection), this, "No valid license was found for SharePointConnection.");
			}
			dataConnection = CreateDataConnection();
			dataAccess = SharePointProviderRegistry.CreateDataAccess(dataConnection, DataAccessOptions.Default);
			state = ConnectionState.Open;
		}

		/// <summary>
		/// The data connection with the connection string's settings, under their names without
		/// spaces ("SharePoint Edition" is "SharePointEdition"): what Open runs behind the licence
		/// check.
		/// </summary>
		internal ConnectionInfo CreateDataConnection() {
			ConnectionInfo connection = new ConnectionInfo();
			SharePointConnectionStringBuilder builder = Builder();
			foreach (string key in builder.Keys) {
				object value = builder[key];
				connection.SetConnectionProperty(key.Replace(" ", ""), value == null ? null : Convert.ToString(value, Globalization.CultureInfo.InvariantCulture));
			}
			return connection;
		}

		internal ConnectionInfo GetDataConnection() {
			return dataConnection;
		}

		internal IDataAccess GetDataAccess() {
			if (state != ConnectionState.Open) {
				throw new InvalidOperationException("The connection is not open.");
			}
			return dataAccess;
		}

		public override void Close() {
			state = ConnectionState.Closed;
			dataAccess = null;
			dataConnection = null;
		}

		public override void ChangeDatabase(string databaseName) {
		}

		/// <summary>Commits the pending transaction: the source takes each change at once.</summary>
		internal void j() {
		}

		/// <summary>Rolls the pending transaction back: the source takes each change at once.</summary>
		internal void Q() {
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) {
			return new SharePointTransaction(this, isolationLevel);
		}

		protected override DbCommand CreateDbCommand() {
			return new SharePointCommand(null, this);
		}
	}
}
