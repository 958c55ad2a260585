/*
 * Per-key data access that tells the base class, through hc, which parent table and column supply
 * the keys for each dependent table. EmailSubscriptions is keyed by Contacts.Email only when D
 * finds email in the contact properties file. Otherwise the error is stored rather than thrown.
 * ExecuteQuery runs the base query first and then rethrows any error stored along the way, so a
 * failure recorded by hc or D surfaces only after the base call returns.
 */
using System;
using EvdeFen.Sql;

namespace dho210N {
	internal class HubSpotPerKeyDataAccess : PerKeyDataAccess {
		private System.Exception error;
		private IDataConnection connection = null;
		public HubSpotPerKeyDataAccess(IDataConnection connection, IDataAccess access) : base(connection, access) {
			this.connection = connection;
		}
		public override IResultSet ExecuteQuery(IDataStatement statement, QueryParameterCollection parameters, int flags) {
			SQLQuery query = statement.GetQuery();
			this.V(query);
			IResultSet result = base.ExecuteQuery(statement, parameters, flags);
			// The field is cleared before the throw, so a later query on the same instance does
			// not rethrow an old error.
			if (error != null) {
				System.Exception pending = error;
				error = null;
				throw pending;
			}
			return result;
		}
		/// <summary>
		/// Table names match case-insensitively; a name matching none of the checks yields an empty
		/// key list.
		/// </summary>
		public override JavaStyleList<PerKeyDataAccess.iJ> hc(string table) {
			JavaStyleList<PerKeyDataAccess.iJ> keys = new JavaStyleList<PerKeyDataAccess.iJ>();
			if (JavaStrings.EqualsIgnoreCase(table, "EmailSubscriptions")) {
				if (this.D()) {
					keys.Add(new PerKeyDataAccess.iJ("Email", "Contacts", "Email"));
				} else {
					// Recorded rather than thrown here; ExecuteQuery throws it once the base query
					// returns.
					error = new VC("Error", "Email property in Contacts table is required to get EmailSubscriptions! Make sure it is listed in Contacts properties file.");
				}
			}
			if (JavaStrings.EqualsIgnoreCase(table, "ContactsInList")) {
				keys.Add(new PerKeyDataAccess.iJ("ListId", "ContactLists", "ListId"));
			}
			if (JavaStrings.EqualsIgnoreCase(table, "FormFields")) {
				keys.Add(new PerKeyDataAccess.iJ("FormGuid", "Forms", "GUID"));
			}
			if (JavaStrings.EqualsIgnoreCase(table, "FormSubmissions")) {
				keys.Add(new PerKeyDataAccess.iJ("FormGuid", "Forms", "GUID"));
			}
			return keys;
		}
		public bool D() {
			bool hasEmail = true;
			// With no properties file, Email is taken as present; with one, it must list "email"
			// (compared by JavaStrings.EqualsIgnoreCase).
			string file = connection.GetConnectionProperty("ContactPropertiesFile");
			if (!ax.LZ(file)) {
				hasEmail = false;
				string content = null;
				try {
					content = LocalFiles.C(gg.XP((CC) connection), file, 2);
				} catch (VC ex) {
					// A read failure is kept for ExecuteQuery to throw, and content stays null for
					// the split below.
					error = ex;
				}
				string[] names = ax.VV(content, ',');
				foreach (string name in names) {
					if (JavaStrings.EqualsIgnoreCase(name, "email")) {
						hasEmail = true;
						break;
					}
				}
			}
			return hasEmail;
		}
	}
}
