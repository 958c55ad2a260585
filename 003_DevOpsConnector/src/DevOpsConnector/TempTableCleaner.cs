using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The #TEMP tables a batch statement names: ReadRows reads one's rows (a name that is not a
	/// temp table gives none), S drops one.
	/// </summary>
	internal static class TempTableCleaner {
		public static DataRow2[] ReadRows(DataSource source, string tableName, string columnName, string filter, bool keepEmpty, bool required) {
			List<DataRow2> result = new List<DataRow2>();
			if (source == null || StringUtil.QL(tableName) || !source.TableExists(tableName)) {
				return result.ToArray();
			}
			RecordReader reader = source.OpenReader(tableName);
			string[] names = reader.GetColumnNames();
			while (reader.Read()) {
				MutableRow row = new MutableRow();
				for (int i = 0; i < names.Length; i++) {
					string value = reader.GetString(i);
					if (value != null || keepEmpty) {
						row.KU(names[i], value);
					}
				}
				result.Add(row);
			}
			return result.ToArray();
		}

		public static void S(DataSource source, string tableName) {
			source.DropTable(new SqlTable(tableName));
		}
	}
}
