using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Writes a write command's result to its request: the count of rows it affected (a row
	/// holding "@affectedrows", which the data access reads and drops) and the rows the service
	/// returned.
	/// </summary>
	internal static class ResultSetWriter {
		public static void SetRowCount(IRequestContext request, int count) {
			request.gl("@affectedrows", count.ToString(System.Globalization.CultureInfo.InvariantCulture));
			request.Dj();
		}

		public static void O(IRequestContext request, int count) {
			SetRowCount(request, count);
		}

		public static void WriteRows(IRequestContext request, ItemList<DataRow2> rows) {
			for (int i = 0; i < rows.GetCount(); i++) {
				DataRow2 row = rows.ItemAt(i);
				foreach (string name in row.DC()) {
					request.gl(name, row.Dz(name));
				}
				request.Dj();
			}
		}

		public static void d(IRequestContext request, ItemList<DataRow2> rows) {
			WriteRows(request, rows);
		}
	}
}
