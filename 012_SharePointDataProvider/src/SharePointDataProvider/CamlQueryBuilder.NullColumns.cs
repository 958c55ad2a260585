using EvdeFen.Sql;

namespace SharePointDataProvider {
	internal partial class CamlQueryBuilder {
		/// <summary>
		/// The columns an INSERT or UPDATE sets to NULL, comma-separated; they are sent with an
		/// empty value.
		/// </summary>
		public string GetNullColumnNames(SqlStatement statement) {
			string result = "";
			SqlCollection<SqlColumn> columns = statement.GetColumns();
			for (int i = 0; columns != null && i < columns.Size(); i++) {
				SqlColumn column = columns.Get(i);
				if (column.GetValueExpr() != null && column.IsValueNull()) {
					result += (result.Length == 0 ? "" : ",") + column.GetColumnName();
				}
			}
			return result;
		}
	}
}
