using EvdeFen.Sql;

namespace DevOpsConnector {
	sealed class MaxKeyResultSet : EvdeFen.Sql.IResultSet {
		private MergeOptions options;
		private EvdeFen.Sql.IResultSet result;
		private EvdeFen.Sql.ColumnInfo[] columns;
		private bool isMemory;
		private object lastKey;
		private string[] keyColumns;
		private int[] keyIndexes;
		private SqlTextBuilder keyBuilder;
		private int keyColumnIndex = -1;
		private int keyDataType = 6;
		private bool buildKeys = false;

		public MaxKeyResultSet(EvdeFen.Sql.IResultSet result, MergeOptions sqlQuery, bool isMemory) {
			this.result = result;
			this.options = sqlQuery;
			this.isMemory = isMemory;
			if (this.options.E && !this.isMemory && sqlQuery.F != null && sqlQuery.F.Length > 0) {
				keyColumns = sqlQuery.F;
				keyIndexes = new int[keyColumns.Length];
				keyBuilder = new SqlTextBuilder();
				ResolveKeyIndexes();
				buildKeys = true;
			}
			FindKeyColumn();
			ResolveKeyDataType();
		}

		public bool Previous() {
			bool bool_Renamed = result.Previous();
			return bool_Renamed;
		}

		public bool Next() {
			bool bool_Renamed = result.Next();
			if (keyColumnIndex > -1 && bool_Renamed) {
				object value = result.GetValue(keyColumnIndex, keyDataType);
				UpdateLastKey(value);
			}

			if (buildKeys && bool_Renamed) {
				keyBuilder.a(0);
				for (int i = 0; i < keyIndexes.Length; i++) {
					keyBuilder.Uj(result.GetValue(keyIndexes[i], 16));
					if (i < keyIndexes.Length - 1) {
						keyBuilder.Uj(",,");
					}
				}
			}
			return bool_Renamed;
		}

		public bool Absolute(int rows) {
			bool bool_Renamed = result.Absolute(rows);
			return bool_Renamed;
		}

		public void Close() {
			result.Close();
		}

		/// <summary>
		///  Returns the set of metadata for the set of columns
		/// </summary>
		/// <returns>array of metadata</returns>
		public EvdeFen.Sql.ColumnInfo[] GetMetadata() {
			if (columns == null) {
				if (isMemory) {
					EvdeFen.Sql.ColumnInfo[] metadata = result.GetMetadata();
					EvdeFen.Sql.ColumnInfo[] newMetadata = new EvdeFen.Sql.ColumnInfo[metadata.Length - 1];
					for (int i = 0, j = 0; i < metadata.Length; i++) {
						if (!StringUtil.yr(metadata[i].GetColumnName(), options.bwg)) {
							newMetadata[j++] = metadata[i];
						}
					}
					columns = newMetadata;
				} else {
					columns = result.GetMetadata();
				}
			}
			return columns;
		}

		/// <summary>
		///  Returns the value of the field at the given column index
		/// </summary>
		/// <param name="columnIndex">index corresponding to the column we retrieve the value from</param>
		/// <returns>the value of the field at the given column index</returns>
		public object GetValue(int columnIndex) {
			if (isMemory && columnIndex >= keyColumnIndex) {
				columnIndex++;
			}
			object obj = result.GetValue(columnIndex);
			return obj;
		}

		/// <summary>
		///  Returns the value of the field at the given column index
		/// </summary>
		/// <param name="columnIndex">index corresponding to the column we retrieve the value from</param>
		/// <param name="fieldType">the data type of the column field</param>
		/// <returns>the value of the field at the given column index</returns>
		public object GetValue(int columnIndex, int fieldType) {
			if (isMemory && columnIndex >= keyColumnIndex) {
				columnIndex++;
			}
			object obj = result.GetValue(columnIndex, fieldType);
			return obj;
		}

		/// <summary>
		///  Returns the count of the columns which is retrieved after a select query
		/// </summary>
		/// <returns>the count of the columns</returns>
		public int GetColumnCount() {
			int columnNum = result.GetColumnCount();
			if (isMemory) {
				columnNum--;
			}
			return columnNum;
		}

		/// <summary>
		///  Returns the count of the records that were affected by the statement
		/// </summary>
		/// <returns>the count of the records that were affected by the statement</returns>
		public int GetRowsAffected() {
			int affectNum = result.GetRowsAffected();
			return affectNum;
		}

		public void AddNextPageWatcher(EvdeFen.Sql.INextPageWatcher watcher) {
			result.AddNextPageWatcher(watcher);
		}

		public object GetLastKey() {
			object lastValue = lastKey;
			return lastValue;
		}

		public string GetKeyList() {
			string key = keyBuilder != null ? keyBuilder.ToString() : null;
			return key;
		}

		private void ResolveKeyDataType() {
			if (options.E) {
				keyDataType = 16;
			} else if (keyColumnIndex > -1) {
				EvdeFen.Sql.ColumnInfo[] metadata = result.GetMetadata();
				keyDataType = metadata[keyColumnIndex].GetDataType();
			}
		}

		private void FindKeyColumn() {
			EvdeFen.Sql.ColumnInfo[] metadata = result.GetMetadata();
			for (int i = 0; i < metadata.Length; i++) {
				if ((metadata[i].GetColumnAlias() != null && StringUtil.yr(options.bwg, metadata[i].GetColumnAlias()))
						|| StringUtil.yr(options.bwg, metadata[i].GetColumnName())) {
					keyColumnIndex = i;
					break;
				}
			}
		}

		private void UpdateLastKey(object value) {
			if (value == null) {
				return;
			}
			if (lastKey == null) {
				lastKey = value;
				return;
			}

			if (keyDataType == 6 || keyDataType == 5) {
				if (((IntervalValue)value).im((IntervalValue)lastKey) > 0) {
					lastKey = value;
				}
			} else if (keyDataType == 12) {
				if ((long)value > (long)lastKey) {
					lastKey = value;
				}
			} else if (keyDataType == 11) {
				if ((int)value > (int)lastKey) {
					lastKey = value;
				}
			} else if (keyDataType == 16) {
				string strValue = (string)value;
				string strLastKey = (string)lastKey;
				if (strValue.StartsWith("0x") && strLastKey.StartsWith("0x")) {
					if (strValue.Length == strLastKey.Length && strValue.CompareTo(strLastKey) > 0) {
						lastKey = value;
					}
				} else if (strValue.StartsWith("mysql_cdc") && strLastKey.StartsWith("mysql_cdc")) {
					string[] lastKeyParts = MySqlCdcResultSet.SplitFields(strLastKey);
					string[] valueParts = MySqlCdcResultSet.SplitFields(strValue);
					int num = valueParts[1].CompareTo(lastKeyParts[1]);
					if (num == 0) {
						int lastKeyPos = StringUtil.P(lastKeyParts[2], 0);
						int valuePos = StringUtil.P(valueParts[2], 0);
						if (valuePos > lastKeyPos) {
							lastKey = value;
						}
					} else if (num > 0) {
						lastKey = value;
					}
				} else if (StringUtil.Lj(strValue) && StringUtil.Lj(strLastKey)) {
					if (StringUtil.h(strValue, long.MinValue) > StringUtil.h(strLastKey, long.MinValue)) {
						lastKey = value;
					}
				}
			}
		}

		private void ResolveKeyIndexes() {
			EvdeFen.Sql.ColumnInfo[] metadata = result.GetMetadata();
			for (int i = 0; i < keyColumns.Length; i++) {
				for (int j = 0; j < metadata.Length; j++) {
					if (StringUtil.yr(keyColumns[i], metadata[j].GetColumnName())) {
						keyIndexes[i] = j;
						break;
					}
				}
			}
		}
	}
}
