/*
 * Reads change-data-capture rows for one PostgreSQL table from a logical replication slot, mostly
 * through pg_logical_slot_peek_changes, which reads pending changes without consuming them.
 * GetCdcInfo looks up the slot's decoding plugin once, accepts only test_decoding and wal2json,
 * and caches a begin and end xid window per table. CreateReplicationReader takes either that
 * window or a caller-supplied xid, finds the starting lsn, and runs a plugin-specific change
 * query, which it wraps in a ChangeResultSet together with a matching decoder. RemoveCdcInfo
 * consumes slot changes older than five days and then drops the cached window. Literals are
 * escaped by doubling single quotes, and an xid is checked to be numeric before it is inlined.
 */
using EvdeFen.Sql;
using System;

namespace DevOpsConnector
{
	internal class PostgresCdcReader : Dialect2
	{
		private IDataAccessor dataAccessor;
		/// <summary>
		/// Name of the logical replication slot. GetCdcInfo rejects a blank value before running
		/// any query.
		/// </summary>
		private string slotName;
		private EvdeFen.Sql.IDataConnection connection;
		/// <summary>
		/// Decoding plugin of the slot, read from pg_replication_slots on the first GetCdcInfo call
		/// and reused afterwards.
		/// </summary>
		private string pluginName;
		/// <summary>
		/// Per-table CDC windows keyed by BuildKey. An entry stays until RemoveCdcInfo drops it.
		/// </summary>
		private ObjectDictionary cdcInfos = new ObjectDictionary();
		public PostgresCdcReader(IDataAccessor accessor, string slot, EvdeFen.Sql.IDataConnection dataConnection)
		{
			this.dataAccessor = accessor;
			this.slotName = slot;
			this.connection = dataConnection;
		}
		public CdcTableInfo GetCdcInfo(string catalog, string schema, string tableName)
		{
			bool flag = StringUtil.QL(this.slotName);
			if (flag)
			{
				throw new DataAccessException("[PGSQL CDC]", "The 'LogicalReplicationSlot' property cannot be empty");
			}
			bool flag2 = this.pluginName == null;
			if (flag2)
			{
				EvdeFen.Sql.IResultSet resultSet = null;
				EvdeFen.Sql.IDataStatement dataStatement = null;
				try
				{
					// If no slot row matches, pluginName stays null and the next call repeats this
					// lookup.
					string text = "select plugin from pg_replication_slots where slot_name = '" + this.EscapeLiteral(this.slotName) + "'";
					dataStatement = this.dataAccessor.CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(text), 1));
					resultSet = this.dataAccessor.ExecuteQuery(dataStatement, null, 8);
					flag = resultSet.Next();
					if (flag)
					{
						this.pluginName = (string)resultSet.GetValue(0);
					}
				}
				catch (Exception ex)
				{
					throw new DataAccessException("[PGSQL CDC]", "Failed to get the plugin, error: " + StringUtil.LD(ex), ex);
				}
				finally
				{
					// Closes the result set before its statement and swallows close errors, so
					// they never hide an exception raised in the try block. Every query block
					// below uses the same pattern.
					flag = resultSet != null;
					if (flag)
					{
						try
						{
							resultSet.Close();
						}
						catch (Exception ex2)
						{
						}
					}
					flag = dataStatement != null;
					if (flag)
					{
						try
						{
							dataStatement.Close();
						}
						catch (Exception ex3)
						{
						}
					}
				}
			}
			flag = StringUtil.QL(this.pluginName);
			if (flag)
			{
				throw new DataAccessException("[PGSQL CDC]", "The decoding plugin of slot cannot be empty");
			}
			// Only these two plugins are accepted, because CreateReplicationReader builds a query
			// and a decoder for these two alone.
			flag = (!StringUtil.yr(this.pluginName, "test_decoding") && !StringUtil.yr(this.pluginName, "wal2json"));
			if (flag)
			{
				throw new DataAccessException("[PGSQL CDC]", "Unsupported decoding plugin: " + this.pluginName);
			}
			// Once a key is cached, later calls return the same window even while the slot keeps
			// receiving changes.
			string key = this.BuildKey(catalog, schema, tableName);
			flag = !this.cdcInfos.ContainsKey(key);
			if (flag)
			{
				CdcTableInfo info = new CdcTableInfo();
				info.SchemaName = schema;
				info.TableName = tableName;
				EvdeFen.Sql.IResultSet resultSet2 = null;
				EvdeFen.Sql.IDataStatement dataStatement2 = null;
				try
				{
					// The first row returned by the peek supplies the begin xid.
					string text = "select xid from pg_logical_slot_peek_changes('" + this.EscapeLiteral(this.slotName) + "', NULL, NULL) limit 1";
					dataStatement2 = this.dataAccessor.CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(text), 1));
					resultSet2 = this.dataAccessor.ExecuteQuery(dataStatement2, null, 8);
					flag = resultSet2.Next();
					if (flag)
					{
						info.BeginXid = (string)resultSet2.GetValue(0);
					}
				}
				catch (Exception ex)
				{
					throw new DataAccessException("[PGSQL CDC]", "Failed to get the CDC info, error: " + StringUtil.LD(ex), ex);
				}
				finally
				{
					flag = resultSet2 != null;
					if (flag)
					{
						try
						{
							resultSet2.Close();
						}
						catch (Exception ex2)
						{
						}
					}
					flag = dataStatement2 != null;
					if (flag)
					{
						try
						{
							dataStatement2.Close();
						}
						catch (Exception ex3)
						{
						}
					}
				}
				EvdeFen.Sql.IResultSet resultSet3 = null;
				EvdeFen.Sql.IDataStatement dataStatement3 = null;
				try
				{
					flag = !StringUtil.QL(info.BeginXid);
					if (flag)
					{
						// The end xid comes from the pending row with the highest lsn.
						string text = "select xid from pg_logical_slot_peek_changes('" + this.EscapeLiteral(this.slotName) + "', NULL, NULL) order by lsn desc limit 1";
						dataStatement3 = this.dataAccessor.CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(text), 1));
						resultSet3 = this.dataAccessor.ExecuteQuery(dataStatement3, null, 8);
						flag = resultSet3.Next();
						if (flag)
						{
							info.EndXid = (string)resultSet3.GetValue(0);
						}
					}
					else
					{
						// Otherwise both ends are set to the sentinel "-1", which GetChangeState
						// and ConsumeOldChanges treat specially.
						info.BeginXid = "-1";
						info.EndXid = info.BeginXid;
					}
				}
				catch (Exception ex)
				{
					throw new DataAccessException("[PGSQL CDC]", "Failed to get the CDC info, error: " + StringUtil.LD(ex), ex);
				}
				finally
				{
					flag = resultSet3 != null;
					if (flag)
					{
						try
						{
							resultSet3.Close();
						}
						catch (Exception ex2)
						{
						}
					}
					flag = dataStatement3 != null;
					if (flag)
					{
						try
						{
							dataStatement3.Close();
						}
						catch (Exception ex3)
						{
						}
					}
				}
				this.WriteLog("Query CDC information completed. Begin xid: " + info.BeginXid + ", End xid: " + info.EndXid, RealDbDataAccess.InfoLogLevel);
				this.cdcInfos.G(key, info);
			}
			CdcTableInfo result = (CdcTableInfo)this.cdcInfos.T(key);
			return result;
		}
		public void NotifyProgress(object sender, object state)
		{
		}
		public string GetBeginXid(string catalog, string schema, string tableName)
		{
			string beginXid = this.GetCdcInfo(catalog, schema, tableName).BeginXid;
			return beginXid;
		}
		public string GetEndXid(string catalog, string schema, string tableName)
		{
			string endXid = this.GetCdcInfo(catalog, schema, tableName).EndXid;
			return endXid;
		}
		public string GetXidColumnName(string catalog, string schema, string tableName)
		{
			string result = "xid";
			return result;
		}
		public EvdeFen.Sql.IResultSet CreateReplicationReader(EvdeFen.Sql.IDataStatement statement, EvdeFen.Sql.QueryParameterCollection parameters)
		{
			// The statement must be a single-table SELECT. Its table drives the column lookup, the
			// cached window and the change filter.
			EvdeFen.Sql.SqlTable table = statement.GetQuery().GetQuery().GetSelect().GetTable();
			EvdeFen.Sql.ColumnInfo[] columns = this.dataAccessor.GetColumns(table.GetCatalog(), table.GetSchema(), table.GetName());
			CdcTableInfo info = this.GetCdcInfo(table.GetCatalog(), table.GetSchema(), table.GetName());
			EvdeFen.Sql.ColumnInfo[] requestColumns = null;
			EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn> selectedColumns = statement.GetQuery().GetQuery().GetSelect().GetColumns();
			// No selected columns leaves requestColumns null, and a lone wildcard takes every
			// table column. Otherwise each named column is matched with StringUtil.yr against the
			// table's columns, and a name with no match leaves null at its position.
			bool flag = selectedColumns != null && selectedColumns.Size() > 0;
			if (flag)
			{
				bool flag2 = selectedColumns.Size() == 1 && selectedColumns.Get(0) is EvdeFen.Sql.SqlWildcardColumn;
				if (flag2)
				{
					requestColumns = columns;
				}
				else
				{
					requestColumns = new EvdeFen.Sql.ColumnInfo[selectedColumns.Size()];
					for (int i = 0; i < requestColumns.Length; i++)
					{
						EvdeFen.Sql.SqlColumn sqlColumn = selectedColumns.Get(i);
						flag = (sqlColumn is EvdeFen.Sql.SqlWildcardColumn);
						if (flag)
						{
							throw new DataAccessException("[PGSQL CDC]", "Cannot support replicating both wildcard column and general columns, table: " + table.GetFullName());
						}
						string columnName = sqlColumn.GetColumnName();
						EvdeFen.Sql.ColumnInfo[] array = columns;
						for (int j = 0; j < array.Length; j++)
						{
							EvdeFen.Sql.ColumnInfo columnInfo = array[j];
							flag = StringUtil.yr(columnInfo.GetColumnName(), columnName);
							if (flag)
							{
								requestColumns[i] = columnInfo;
								break;
							}
						}
					}
				}
			}
			string beginXid = null;
			// A first query parameter that is present and passes the StringUtil.QL check overrides
			// the cached begin xid as the starting point.
			flag = (parameters == null || parameters.Size() == 0 || parameters.Get(0) == null || StringUtil.QL((string)parameters.Get(0).GetOriginalValue()));
			if (flag)
			{
				beginXid = info.BeginXid;
			}
			else
			{
				beginXid = (string)parameters.Get(0).GetOriginalValue();
			}
			// When the cached begin xid is null or the query has no SELECT, a ChangeResultSet with
			// no statement, result set or decoder is returned and no query runs.
			bool flag3 = info.BeginXid == null || statement == null || statement.GetQuery() == null || statement.GetQuery().GetQuery() == null || statement.GetQuery().GetQuery().GetSelect() == null;
			EvdeFen.Sql.IResultSet result;
			if (flag3)
			{
				result = new ChangeResultSet(requestColumns, columns, null, null, null);
			}
			else
			{
				string lsn = null;
				EvdeFen.Sql.IResultSet resultSet = null;
				EvdeFen.Sql.IDataStatement dataStatement = null;
				try
				{
					// beginXid goes into the SQL unquoted, so only an optional minus sign followed
					// by digits is accepted. Anything else ends in an Invalid xid error, which the
					// catch below wraps.
					flag = !this.IsXidLiteral(beginXid);
					if (flag)
					{
						throw new DataAccessException("[PGSQL CDC]", "Invalid xid: " + beginXid);
					}
					// Finds the last lsn of the starting transaction. For the sentinel "-1" no row
					// matches, so lsn stays null and the change query below runs without an lsn
					// filter.
					string lsnQuery = "select lsn from pg_logical_slot_peek_changes('" + this.EscapeLiteral(this.slotName) + "', NULL, NULL) where xid=" + beginXid + " order by lsn desc limit 1";
					dataStatement = this.dataAccessor.CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(lsnQuery), 1));
					resultSet = this.dataAccessor.ExecuteQuery(dataStatement, null, 8);
					flag = resultSet.Next();
					if (flag)
					{
						lsn = (string)resultSet.GetValue(0);
					}
				}
				catch (Exception ex)
				{
					throw new DataAccessException("[PGSQL CDC]", "Failed to get the log lsn, error: " + StringUtil.LD(ex), ex);
				}
				finally
				{
					flag = resultSet != null;
					if (flag)
					{
						try
						{
							resultSet.Close();
						}
						catch (Exception ex2)
						{
						}
					}
					flag = dataStatement != null;
					if (flag)
					{
						try
						{
							dataStatement.Close();
						}
						catch (Exception ex3)
						{
						}
					}
				}
				// Matches the line prefix that test_decoding writes. A part is double-quoted only
				// when it contains an uppercase ASCII letter, so schema public and table Orders
				// give: table public."Orders":
				string tablePrefix = "table " + this.QuoteIdentifier(table.GetSchema()) + "." + this.QuoteIdentifier(table.GetName()) + ": ";
				string sql = null;
				ChangeDecoder decoder = null;
				flag = StringUtil.yr(this.pluginName, "test_decoding");
				if (flag)
				{
					flag = !StringUtil.QL(lsn);
					if (flag)
					{
						// With an lsn, rows start at that lsn inclusively, so the row at that lsn
						// is read again if it belongs to the table. The wal2json branch uses lsn >
						// and excludes it.
						sql = StringUtil.GI("select xid, data from pg_logical_slot_peek_changes('{0}', NULL, NULL) where lsn >= '{1}' and data like '{2}%'", new string[]
						{
							this.EscapeLiteral(this.slotName),
							this.EscapeLiteral(lsn),
							this.EscapeLiteral(tablePrefix)
						});
					}
					else
					{
						sql = StringUtil.GI("select xid, data from pg_logical_slot_peek_changes('{0}', NULL, NULL) where data like '{1}%'", new string[]
						{
							this.EscapeLiteral(this.slotName),
							this.EscapeLiteral(tablePrefix)
						});
					}
					// TestDecodingDecoder is built with the length of the prefix that the query
					// filtered on.
					decoder = new TestDecodingDecoder(tablePrefix.Length);
				}
				else
				{
					flag = StringUtil.yr(this.pluginName, "wal2json");
					if (flag)
					{
						flag = !StringUtil.QL(lsn);
						if (flag)
						{
							// wal2json filters by table through its add-tables option, which
							// receives schema.table unquoted, and the rows start strictly after
							// the lsn.
							sql = StringUtil.GI("select xid, data from pg_logical_slot_peek_changes('{0}', NULL, NULL, 'add-tables', '{1}') where lsn > '{2}'", new string[]
							{
								this.EscapeLiteral(this.slotName),
								this.EscapeLiteral(table.GetSchema() + "." + table.GetName()),
								this.EscapeLiteral(lsn)
							});
						}
						else
						{
							sql = StringUtil.GI("select xid, data from pg_logical_slot_peek_changes('{0}', NULL, NULL, 'add-tables', '{1}')", new string[]
							{
								this.EscapeLiteral(this.slotName),
								this.EscapeLiteral(table.GetSchema() + "." + table.GetName())
							});
						}
						decoder = new Wal2JsonDecoder();
					}
				}
				try
				{
					dataStatement = this.dataAccessor.CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(sql), 1));
					// On success the open statement and result set are handed to ChangeResultSet
					// and are not closed here. Only a failure closes them before the error is
					// rethrown.
					resultSet = this.dataAccessor.ExecuteQuery(dataStatement, null, 0);
					result = new ChangeResultSet(requestColumns, columns, dataStatement, resultSet, decoder);
				}
				catch (Exception ex)
				{
					flag = (resultSet != null);
					if (flag)
					{
						try
						{
							resultSet.Close();
						}
						catch (Exception ex2)
						{
						}
					}
					flag = (dataStatement != null);
					if (flag)
					{
						try
						{
							dataStatement.Close();
						}
						catch (Exception ex3)
						{
						}
					}
					throw new DataAccessException("[PGSQL CDC]", "Failed to execute CDC replication, error: " + StringUtil.LD(ex), ex);
				}
			}
			return result;
		}
		public void RemoveCdcInfo(string catalog, string schema, string tableName, object lastXid)
		{
			// Old slot changes are consumed before the cached window is dropped, so the next
			// GetCdcInfo peeks the trimmed slot.
			this.ConsumeOldChanges(lastXid);
			string key = this.BuildKey(catalog, schema, tableName);
			bool flag = this.cdcInfos.ContainsKey(key);
			if (flag)
			{
				this.cdcInfos.Remove(key);
			}
		}
		public bool SupportsPaging()
		{
			bool result = true;
			return result;
		}
		public bool SupportsAsync()
		{
			bool result = true;
			return result;
		}
		public bool IsTruncatable()
		{
			bool result = false;
			return result;
		}
		/// <summary>
		/// A null lastXid gives DefaultRetryCount, and a begin xid of "-1" gives DefaultBatchSize.
		/// A lastXid other than "-1" whose StringUtil.P difference from the begin xid, with
		/// fallback 0, is above 1 gives DefaultRetryCount; anything else gives DefaultVerbosity.
		/// GetBeginXid may query the slot if the window is not yet cached.
		/// </summary>
		public int GetChangeState(string catalog, string schema, string tableName, object lastXid)
		{
			bool flag = lastXid == null;
			int result;
			if (flag)
			{
				result = RealDbDataAccess.DefaultRetryCount;
			}
			else
			{
				string text = this.GetBeginXid(catalog, schema, tableName);
				flag = text.Equals("-1");
				if (flag)
				{
					result = RealDbDataAccess.DefaultBatchSize;
				}
				else
				{
					flag = (!lastXid.Equals("-1") && StringUtil.P(text, 0) - StringUtil.P((string)lastXid, 0) > 1);
					if (flag)
					{
						result = RealDbDataAccess.DefaultRetryCount;
					}
					else
					{
						result = RealDbDataAccess.DefaultVerbosity;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Keys are lowercased and joined with dots, leaving out a catalog or schema for which
		/// StringUtil.QL is true; "Db", "Public", "Orders" gives db.public.orders. A null tableName
		/// throws.
		/// </summary>
		private string BuildKey(string catalog, string schema, string tableName)
		{
			SqlTextBuilder builder = new SqlTextBuilder();
			bool flag = StringUtil.QL(catalog);
			if (!flag)
			{
				builder.Uj(catalog.ToLower()).Uj(".");
			}
			flag = StringUtil.QL(schema);
			if (!flag)
			{
				builder.Uj(schema.ToLower()).Uj(".");
			}
			builder.Uj(tableName.ToLower());
			string result = builder.ToString();
			return result;
		}
		/// <summary>
		/// Quotes the name only when StringUtil.Lc yields a byte from 65 to 90, the ASCII capitals.
		/// So Orders becomes "Orders" while orders stays bare, which PostgreSQL matches through its
		/// lowercase folding.
		/// </summary>
		private string QuoteIdentifier(string name)
		{
			bool flag = false;
			byte[] array = StringUtil.Lc(name);
			byte[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				byte b = array2[i];
				bool flag2 = b >= 65 && b <= 90;
				if (flag2)
				{
					flag = true;
					break;
				}
			}
			string result = flag ? ("\"" + name + "\"") : name;
			return result;
		}
		/// <summary>
		/// Doubles single quotes for use inside a SQL string literal, so a'b becomes a''b; null
		/// stays null.
		/// </summary>
		private string EscapeLiteral(string value)
		{
			string result = value == null ? null : value.Replace("'", "''");
			return result;
		}
		/// <summary>
		/// Accepts an optional leading minus followed by one or more ASCII digits: "-1" and "742"
		/// pass, while "-", "" and "12a" fail.
		/// </summary>
		private bool IsXidLiteral(string value)
		{
			bool flag = string.IsNullOrEmpty(value);
			if (flag)
			{
				return false;
			}
			int start = value[0] == '-' ? 1 : 0;
			flag = start == value.Length;
			if (flag)
			{
				return false;
			}
			for (int i = start; i < value.Length; i++)
			{
				flag = value[i] < '0' || value[i] > '9';
				if (flag)
				{
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// The slot is trimmed only when lastXid is a non-empty string other than "-1". That value
		/// only decides whether cleanup runs; the cutoff itself comes from commit timestamps.
		/// </summary>
		private void ConsumeOldChanges(object lastXid)
		{
			bool flag = lastXid == null;
			if (!flag)
			{
				string text = (string)lastXid;
				flag = (!text.Equals("") && !text.Equals("-1"));
				if (flag)
				{
					string oldLsn = null;
					EvdeFen.Sql.IResultSet resultSet = null;
					EvdeFen.Sql.IDataStatement dataStatement = null;
					try
					{
						string sql = null;
						flag = StringUtil.yr(this.pluginName, "test_decoding");
						if (flag)
						{
							// Pulls the timestamp out of each COMMIT line and keeps the newest lsn
							// whose timestamp text sorts before the current time minus five days,
							// compared as varchar.
							sql = "SELECT lsn, xid, timestamp FROM (SELECT lsn, xid, SUBSTRING(data, 'at (\\d\\d\\d\\d-(0?[1-9]|1[0-2])-(0?[1-9]|[12][0-9]|3[01]) (00|[0-9]|1[0-9]|2[0-3]):([0-9]|[0-5][0-9]):([0-9]|[0-5][0-9]))') AS timestamp FROM pg_logical_slot_peek_changes('" + this.EscapeLiteral(this.slotName) + "', NULL, NULL, 'include-timestamp', 'true') WHERE data LIKE 'COMMIT%') AS S WHERE timestamp < (CURRENT_TIMESTAMP + INTERVAL '-5 day')::varchar ORDER BY lsn desc limit 1;";
						}
						else
						{
							flag = StringUtil.yr(this.pluginName, "wal2json");
							if (flag)
							{
								// Same cutoff for wal2json, reading the timestamp field from the
								// JSON of every row instead of from COMMIT lines only.
								sql = "SELECT lsn, xid, timestamp FROM (SELECT lsn, xid, SUBSTRING(data, '\"timestamp\":\"(\\d\\d\\d\\d-(0?[1-9]|1[0-2])-(0?[1-9]|[12][0-9]|3[01]) (00|[0-9]|1[0-9]|2[0-3]):([0-9]|[0-5][0-9]):([0-9]|[0-5][0-9]))') AS timestamp FROM pg_logical_slot_peek_changes('" + this.EscapeLiteral(this.slotName) + "', NULL, NULL, 'include-timestamp', 'true')) AS S WHERE timestamp < (CURRENT_TIMESTAMP + INTERVAL '-5 day')::varchar ORDER BY lsn desc limit 1;";
							}
						}
						dataStatement = this.dataAccessor.CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(sql), 1));
						resultSet = this.dataAccessor.ExecuteQuery(dataStatement, null, 8);
						flag = resultSet.Next();
						if (flag)
						{
							oldLsn = (string)resultSet.GetValue(0);
						}
					}
					catch (Exception ex)
					{
						throw new DataAccessException("[PGSQL CDC]", "Failed to query changes older than 5 days, error: " + StringUtil.LD(ex), ex);
					}
					finally
					{
						flag = resultSet != null;
						if (flag)
						{
							try
							{
								resultSet.Close();
							}
							catch (Exception ex2)
							{
							}
						}
						flag = dataStatement != null;
						if (flag)
						{
							try
							{
								dataStatement.Close();
							}
							catch (Exception ex3)
							{
							}
						}
					}
					// When no change is older than five days, nothing is consumed.
					flag = (oldLsn == null);
					if (!flag)
					{
						try
						{
							// Unlike peek, get_changes advances the slot and discards the changes
							// up to oldLsn.
							string consumeQuery = "select lsn from pg_logical_slot_get_changes('" + this.EscapeLiteral(this.slotName) + "', '" + this.EscapeLiteral(oldLsn) + "', NULL) order by lsn desc limit 1";
							dataStatement = this.dataAccessor.CreateStatement(new EvdeFen.Sql.SQLQuery(EvdeFen.Sql.SqlParser.Parse(consumeQuery), 1));
							resultSet = this.dataAccessor.ExecuteQuery(dataStatement, null, 8);
							flag = resultSet.Next();
							if (flag)
							{
								text = (string)resultSet.GetValue(0);
							}
						}
						catch (Exception ex)
						{
							// A failed consume is only logged as a warning, whereas a failure in
							// the search step above throws.
							this.WriteLog("Failed to consume slot changes, error: " + StringUtil.LD(ex), RealDbDataAccess.WarningLogLevel);
						}
						finally
						{
							flag = (resultSet != null);
							if (flag)
							{
								try
								{
									resultSet.Close();
								}
								catch (Exception ex2)
								{
								}
							}
							flag = (dataStatement != null);
							if (flag)
							{
								try
								{
									dataStatement.Close();
								}
								catch (Exception ex3)
								{
								}
							}
						}
					}
				}
			}
		}
		public void WriteLog(string message, int level)
		{
			// Logging is skipped without error when there is no connection or no logger.
			bool flag = this.connection == null || this.connection.GetLogger() == null;
			if (!flag)
			{
				this.connection.GetLogger().Log(level, "[PGSQL CDC]", message);
			}
		}
	}
}
