using System.Collections;
using System.Data;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// In the base, the lookups return null, the checks return false, and the write methods do
	/// nothing.
	/// </summary>
	internal class StatusTableBase {
		public virtual StatusRow FindRow(SqlReplicateStatement statement, string source, string destination) {
			return default(StatusRow);
		}

		public virtual void InsertRow(StatusRow row) {
		}

		public virtual void UpdateRow(StatusRow row) {
		}

		public virtual object GetFieldValue(string a, StatusRow b) {
			return default(object);
		}

		public virtual bool IsMatchingType() {
			return default(bool);
		}

		public virtual bool HasColumns(EvdeFen.Sql.ColumnInfo[] a) {
			return default(bool);
		}

		public virtual StatusTableBase CreateWith(DevOpsConnection conn, IDataAccess access, SqlTable sqlTable, AliasContext context) {
			return default(StatusTableBase);
		}

		public virtual void CreateTable() {
		}

		public virtual void EnsureTable() {
		}


		public virtual StatusRow FindQueryStatus(EvdeFen.Sql.SqlReplicateStatement a, string b, string c) {
			return default(StatusRow);
		}

		public virtual StatusRow FindStatus(EvdeFen.Sql.SqlReplicateStatement a, string b, string c) {
			return default(StatusRow);
		}
	}
}
