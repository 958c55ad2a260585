namespace DevOpsConnector {
	sealed class RowIndexResultSet : EvdeFen.Sql.IResultSet {
		private EvdeFen.Sql.IResultSet source;
		private EvdeFen.Sql.ColumnInfo[] columns;
		private int rowIndex = 0;

		public RowIndexResultSet(EvdeFen.Sql.IResultSet result) {
			source = result;
		}

		public bool Previous() {
			return source.Previous();
		}

		public bool Next() {
			rowIndex++;
			return source.Next();
		}

		public bool Absolute(int rows) {
			return source.Absolute(rows);
		}

		public void Close() {
			source.Close();
		}

		/// <summary>
		///  Returns the set of metadata for the set of columns
		/// </summary>
		/// <returns>array of metadata</returns>
		public EvdeFen.Sql.ColumnInfo[] GetMetadata() {
			if (columns == null) {
				EvdeFen.Sql.ColumnInfo[] metadata = source.GetMetadata();
				EvdeFen.Sql.ColumnInfo[] newMetadata = new EvdeFen.Sql.MetaInfo[metadata.Length + 1 /* for temp table row index column */];
				int ordinalNum = metadata[0].GetOrdinal();
				for (int i = 0; i < metadata.Length; i++) {
					newMetadata[i] = metadata[i];
					ordinalNum = metadata[i].GetOrdinal() > ordinalNum ? metadata[i].GetOrdinal() : ordinalNum;
				}
				// using column name with cdc at front just in case underlying data source has column with the same name
				newMetadata[metadata.Length] = new EvdeFen.Sql.MetaInfo(ordinalNum + 1, metadata[0].GetCatalogName(), metadata[0].GetSchemaName(), metadata[0].GetTableName(), metadata[0].GetTableName(), "_cdc_temp_table_row_index", "_cdc_temp_table_row_index", 11, 0, 10, 0, 0, false, false, false, false, true, true, true, "", null, null);
				columns = newMetadata;
			}
			return columns;
		}

		/// <summary>
		///  Returns the value of the field at the given column index
		/// </summary>
		/// <param name="columnIndex">index corresponding to the column we retrieve the value from</param>
		/// <returns>the value of the field at the given column index</returns>
		public object GetValue(int columnIndex) {
			object value_Renamed;
			if (columnIndex == columns.Length - 1) {
				value_Renamed = rowIndex;
			} else {
				value_Renamed = source.GetValue(columnIndex);
			}
			return value_Renamed;
		}

		/// <summary>
		///  Returns the value of the field at the given column index
		/// </summary>
		/// <param name="columnIndex">index corresponding to the column we retrieve the value from</param>
		/// <param name="fieldType">the type of the values from the given column index</param>
		/// <returns>the value of the field at the given column index</returns>
		public object GetValue(int columnIndex, int fieldType) {
			object value_Renamed;
			if (columnIndex == columns.Length - 1) {
				value_Renamed = rowIndex;
			} else {
				value_Renamed = source.GetValue(columnIndex, fieldType);
			}
			return value_Renamed;
		}

		/// <summary>
		///  Returns the count of the columns which is retrieved after a select query
		/// </summary>
		/// <returns>the count of the columns</returns>
		public int GetColumnCount() {
			int columnNum = source.GetColumnCount() + 1 /*for temp table row index*/;
			return columnNum;
		}

		/// <summary>
		///  Returns the count of the records that were affected by the statement
		/// </summary>
		/// <returns>the count of the records that were affected by the statement</returns>
		public int GetRowsAffected() {
			return source.GetRowsAffected();
		}

		public void AddNextPageWatcher(EvdeFen.Sql.INextPageWatcher watcher) {
			source.AddNextPageWatcher(watcher);
		}
	}
}
