using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using EvdeFen.Sql;
using System.Data.CData.AzureDevOps;

namespace DevOpsConnector {
	/// <summary>
	/// The part's start (BackEnd 003 "connection string" request...). The part has no ADO.NET
	/// connection class, so the start opens the engine-side DevOpsConnection itself: the
	/// connection string's pairs, with the defaults AzureDevOpsConnectionStringBuilder declares for
	/// the properties not given. Requests: "open" (opens, and with ConnectOnOpen tests the
	/// connection), "schema Tables", "schema Views" or "schema Columns &lt;table&gt;", "exec &lt;procedure&gt;
	/// name=value..." (runs the procedure's script), or an SQL statement.
	/// </summary>
	public static class DevOpsStart {
		public static int Run(string connectionString, string[] request, TextWriter output) {
			DevOpsConnection connection = Open(connectionString);
			try {
				string verb = request[0];
				if (StringUtil.yr(verb, "open")) {
					output.WriteLine("Opened");
				} else if (StringUtil.yr(verb, "schema")) {
					if (request.Length > 1 && StringUtil.yr(request[1], "Columns")) {
						output.WriteLine("TableName\tColumnName\tDataType\tIsKey");
						foreach (ColumnInfo column in connection.GetColumns(null, null, request.Length > 2 ? request[2] : null)) {
							output.WriteLine(column.GetTableName() + "\t" + column.GetColumnName() + "\t" + column.GetDataType() + "\t" + column.GetIsKey());
						}
					} else {
						bool views = request.Length > 1 && StringUtil.yr(request[1], "Views");
						output.WriteLine("TableName");
						foreach (TableInfo table in views ? connection.GetViews(null, null, null) : connection.GetTables(null, null, null)) {
							output.WriteLine(table.GetTableName());
						}
					}
				} else if (StringUtil.yr(verb, "exec")) {
					ObjectDictionary arguments = new ObjectDictionary();
					for (int i = 2; i < request.Length; i++) {
						int eq = request[i].IndexOf('=');
						if (eq > 0) arguments.G(request[i].Substring(0, eq), request[i].Substring(eq + 1));
					}
					foreach (DataRow2 row in Procedure(connection, request[1], arguments)) {
						foreach (string key in row.GetKeys()) output.WriteLine(key + "\t" + row.GetValue(key));
					}
				} else {
					IDataAccess access = connection.GetDataAccess();
					SqlParser parsed = SqlParser.Parse(verb);
					IResultSet result = parsed.GetCache() != null ? connection.ExecuteCache(parsed.GetCache(), null)
						: access.ExecuteQuery(access.CreateStatement(new SQLQuery(parsed, (int)System.Data.CommandType.Text)), null, 0);
					ColumnInfo[] columns = result.GetMetadata();
					string[] names = new string[columns.Length];
					// A column is shown by the name a reader gives it: its alias where the SELECT names one.
					for (int i = 0; i < columns.Length; i++) names[i] = StringUtil.yG(columns[i].GetColumnAlias(), columns[i].GetColumnName());
					output.WriteLine(string.Join("\t", names));
					while (result.Next()) {
						string[] values = new string[columns.Length];
						for (int i = 0; i < columns.Length; i++) values[i] = Convert.ToString(result.GetValue(i));
						output.WriteLine(string.Join("\t", values));
					}
					result.Close();
				}
				return 0;
			} finally {
				connection.CloseConnection();
			}
		}

		/// <summary>Opens a connection with the connection string's properties and the builder's defaults.</summary>
		internal static DevOpsConnection Open(string connectionString) {
			DevOpsConnection connection = new DevOpsConnection();
			ObjectDictionary given = ColumnLister.X(connectionString);
			foreach (PropertyInfo property in typeof(AzureDevOpsConnectionStringBuilder).GetProperties()) {
				DefaultValueAttribute value = (DefaultValueAttribute)Attribute.GetCustomAttribute(property, typeof(DefaultValueAttribute));
				// Defaults naming an installation folder (%APPDATA%...) are left out: the scripts
				// then come from the Tables folder beside the assembly.
				if (value != null && value.Value != null && !given.ContainsKey(property.Name) && !StringUtil.QL(Convert.ToString(value.Value)) && Convert.ToString(value.Value).IndexOf('%') < 0) {
					connection.SetConnectionProperty(property.Name, value.Value is bool ? ((bool)value.Value ? "true" : "false") : Convert.ToString(value.Value));
				}
			}
			foreach (string name in given.Keys) {
				connection.SetConnectionProperty(name, (string)given.Get(name));
			}
			connection.OpenConnection();
			return connection;
		}

		/// <summary>Runs a procedure's script (Tables/&lt;name&gt;.rsb) with its inputs; the rows it pushes.</summary>
		internal static ItemList<DataRow2> Procedure(DevOpsConnection connection, string name, ObjectDictionary arguments) {
			IDataAccess access = connection.GetDataAccess();
			while (access != null && !(access is DataAccessBase)) access = access.GetNext();
			DataAccessBase scripts = (DataAccessBase)access;
			string path = scripts.GetRequestFactory().k(name + ".rsb") == null ? null : scripts.GetRequestFactory().k(name + ".rsb").W;
			if (path == null) throw new DataAccessException("ProcedureNotFound", "Procedure not found: " + name);
			return scripts.q(null, null, null, 0, path, arguments, 0, (ConnectionFlag)1);
		}
	}
}
