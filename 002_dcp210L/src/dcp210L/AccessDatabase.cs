/*
 * Exposes metadata about one Access database file (tables, saved queries, foreign keys, primary
 * keys, indexes and columns) to the EvdeFen.Sql layer. The constructor sets the row comparison
 * mode, takes the connection's logger and copies the data source into m_connProps; it throws if no
 * data source is found. Metadata methods get a single cached AccessFile through GetFile, which
 * OpenFile creates on first use and CloseFile releases. Column lists come from the provider
 * instead and are cached by upper-cased table name, and GetPrimaryKeys builds its answer from
 * them. Every info object uses the same fixed "EvdeFen", "Access" name pair.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using EvdeFen.Sql;


namespace dcp210L {
	class AccessDatabase : AccessDatabaseBase {

		#region fieldz

		/// <summary>
		/// Set once by InitRowCompare and handed out unchanged by GetRowCompareMode.
		/// </summary>
		CX m_rowCompareMode = null;

		#endregion


		EvdeFen.Sql.IDataConnection m_conn = null;
		AccessFileDataAccess _provider = null;
		/// <summary>
		/// Keys are stored upper-cased so GetProperty can look them up without regard to case;
		/// InitConnProps only ever stores DATASOURCE.
		/// </summary>
		Rki<string, string> m_connProps = new Rki<string, string>();
		/// <summary>
		/// The one open database file, shared by GetFile, OpenFile and CloseFile; null means no
		/// file is open, and the next OpenFile opens it again.
		/// </summary>
		AccessFile _file = null;
		/// <summary>
		/// Holds the message of the last DatabaseFormatException caught by GetFile.
		/// </summary>
		private string m_msg = null;
		EvdeFen.Sql.ILogger m_logger = null;
		/// <summary>
		/// Column metadata cached per upper-cased table name; nothing in this class removes
		/// entries, so later schema changes are not seen.
		/// </summary>
		Rki<string, EvdeFen.Sql.ColumnInfo[]> m_columnsPool = new Rki<string, EvdeFen.Sql.ColumnInfo[]>();


		/// <summary>
		/// The order matters: InitLog runs before InitConnProps, so its GetProperty calls find
		/// m_connProps empty and read straight from the connection.
		/// </summary>
		public AccessDatabase(EvdeFen.Sql.IDataConnection conn, AccessFileDataAccess provider) {
			m_conn = conn;
			_provider = provider;
			InitRowCompare(conn);
			InitLog();
			InitConnProps();
		}


		//
		//	======= db file ========
		//


		internal AccessFile GetFile(bool fr) {
			try {
				// When a reopen is requested and the open file reports the condition checked by
				// mx, it is closed and reopened directly with the flag set, and m_msg keeps the
				// original message.
				if (fr && (_file != null) && _file.mx()) {
					CloseFile();
					return OpenFile(true);
				}
				return OpenFile(false);
			} catch (DatabaseFormatException fe) {
				m_msg = fe.Message;
				return OpenFile(true);
			}
		}

		internal void CloseFile() {
			if (_file != null) {
				_file.Close();
			}
			_file = null;
		}

		private static bool
			ReadBoolProperty(EvdeFen.Sql.IDataConnection p, string n) {
			try {
				string s = p.GetConnectionProperty(n);
				return tZ.sh(s, false);
			} catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// Runs its body only while the mode is unset. A connection that is an Xv supplies its own
		/// mode; otherwise a new one is built with the current culture and two boolean settings
		/// read from the connection.
		/// </summary>
		private void InitRowCompare(EvdeFen.Sql.IDataConnection conn) {
			if (m_rowCompareMode == null) {
				if (conn is Xv) {
					m_rowCompareMode = ((Xv)conn).vB();
				} else {
					m_rowCompareMode = CX.f.t();
					m_rowCompareMode.A(false);
					CultureInfo currentCulture =
						CultureInfo.CurrentCulture;
					m_rowCompareMode.vA(currentCulture);
					m_rowCompareMode.o(
						ReadBoolProperty(conn, "replaceinvaliddateswithnull"));
					m_rowCompareMode.t(
						ReadBoolProperty(conn, "convertdatetimetogmt"));
				}
			}
		}

		private static
		bool SameName(string s1, string s2) {
			bool retVal = (((s1 == null) && (s2 == null)) ||
			               ((s1 != null) && (s2 != null) && StringUtilities.EqualsIgnoreCase(s1, s2)));
			return retVal;
		}


		private void InitConnProps() {
			if (m_conn == null) {
				return;
			}
			RtR<string> conn_prop_names =
				new RtR<string>(m_conn.ListConnectionPropertyNames());
			using (SQA<string> it = conn_prop_names.s()) {
				while (it.MoveNext()) {
					string prop_name = it.Current;
					string prop_value =
						m_conn.GetConnectionProperty(prop_name);
					// Matches the property name in any case but always stores it under
					// "DATASOURCE".
					if (SameName(prop_name, "DATASOURCE")) {
						m_connProps.d("DATASOURCE", prop_value);
					}
				}
			}
			// Called only for its exception, so a connection without a data source fails at
			// construction.
			GetDataSource();
		}

		private string GetDataSource() {
			string ds;
			if (m_connProps.ContainsKey("DATASOURCE")) {
				ds = m_connProps.U("DATASOURCE");
			} else {
				ds = null;
			}
			if (ds == null) {
				throw new Exception("Data source is unknown");
			}
			return ds;
		}

		//
		//	===     debug log		===
		//

		void InitLog() {
			if (m_logger != null) {
				return;
			}
			// These values are read at construction but only the logger is kept.
			string logfile = GetProperty("Logfile");
			int verbosity = tZ.sx(GetProperty("Verbosity"), 1);
			string maxlogfilesize = GetProperty("maxlogfilesize");
			m_logger = m_conn.GetLogger();
		}

		public void Log(int verbosity, string message) {
			if (m_logger != null) {
				// For example, with _userconnection "u1", message "File format: X" is logged as
				// "Connection [u1]: File format: X".
				string messageString = "Connection [{0}]: {1}";
				messageString = String.Format(messageString, GetProperty("_userconnection"), message);
				m_logger.Log(verbosity, "", messageString);
			}
		}

		private AccessFile OpenFile(bool fr) {
			// With the flag set, a file for which mx() is false is closed, so a new one is opened
			// below; without the flag the cached file is reused as is.
			if ((_file != null) && fr && !_file.mx()) {
				CloseFile();
			}

			if (_file == null) {
				_file =
					DatabaseFileOpener.Open(
						this,
						new DatabaseFilePath(GetDataSource()),
						fr
					);
				if (m_logger != null) {
					String ff = _file.GetFormat().ToString();
					Log(2, "File format: " + ff);
				}
			}
			// DatabaseFileOpener.K may return null, which is reported as a missing database file naming the data
			// source.
			if (_file == null) {
				throw new Exception(
					"Database file does not exist: " + GetDataSource()
				);
			}
			return _file;
		}

        private string GetProperty(string u1) {
	        if (string.IsNullOrEmpty(u1)) {
		        return null;
	        }
	        string key = u1.ToUpper();
	        // The cache is checked first; for other names the original spelling, not the
	        // upper-cased key, is passed to the connection.
	        return m_connProps.ContainsKey(key) ? m_connProps.U(key) : m_conn == null ? null : m_conn.GetConnectionProperty(u1);
        }

        //
		//	========= metadata ============

		public RtR<EvdeFen.Sql.TableInfo> GetTables() {
			AccessFile eo = GetFile(false);
			RtR<EvdeFen.Sql.TableInfo> tables =
				new RtR<EvdeFen.Sql.TableInfo>();
			using (SQA<string[]> it = eo.GetTableNames().s()) {
				while (it.MoveNext()) {
					string[] e = it.Current;
					// e[0] is the table name; e[1] is passed through as the sixth TableInfo
					// argument.
					tables.Add(
						new EvdeFen.Sql.TableInfo(
							"EvdeFen", "Access", e[0], "TABLE", null, e[1], false, null
						)
					);
				}
			}
			return tables;
		}

		public RtR<EvdeFen.Sql.TableInfo> GetViews() {
			AccessFile eo = GetFile(false);
			EvdeFen.Sql.IResultSet rs = null;
			try {
				RtR<string[]> views =
					new RtR<string[]>();
				// The single "*", "*" entry asks DefinedViewsResultSet for every saved query.
				views.Add(new string[] {"*", "*"});
				RtR<EvdeFen.Sql.TableInfo> tables =
					new RtR<EvdeFen.Sql.TableInfo>();
				rs = new DefinedViewsResultSet(eo, views);
				// Column 1 holds the query name and column 2 its SQL text, stored as the view's
				// sixth TableInfo argument.
				while (rs.Next()) {
					string name = (string) rs.GetValue(1);
					string query = (string) rs.GetValue(2);
					tables.Add(
						new EvdeFen.Sql.TableInfo(
							"EvdeFen", "Access", name, "VIEW", "Query", query,
							false, null
						)
					);
				}
				return tables;
			} finally {
				// The result set is closed even when reading it throws.
				if (rs != null) {
					rs.Close();
				}
			}
		}

		public EvdeFen.Sql.ForeignKeyInfo[] GetForeignKeys(string tableName,
		                                    bool incoming) {
			AccessFile eo = GetFile(false);
			bool only_ref_table = false;
			RtR<TableRelationship> fgroups;
			// When tZ.JS(tableName) is true, every relationship in the file is listed and nothing
			// is filtered by table.
			if (tZ.JS(tableName)) {
				fgroups = eo.GetRelationships();

			} else {
				DatabaseTable ta = eo.GetTable(tableName);
				fgroups = eo.GetTableRelationships(ta);
				only_ref_table = true;
			}
			if (fgroups == null) {
				return new EvdeFen.Sql.ForeignKeyInfo[0];
			}

			RtR<EvdeFen.Sql.ForeignKeyInfo> fArray =
				new RtR<EvdeFen.Sql.ForeignKeyInfo>();
			using (SQA<TableRelationship> groupIt = fgroups.s()) {
				while (groupIt.MoveNext()) {
					TableRelationship f_m = groupIt.Current;
					// Groups for which IsFromTableMissing or IsToTableMissing report true produce no foreign key rows.
					if (f_m.IsFromTableMissing() || f_m.IsToTableMissing()) {
						continue;
					}

					DatabaseTable from_ta = f_m.GetFromTable();
					DatabaseTable to_ta = f_m.GetToTable();
					string pk_table_name = to_ta.GetName();
					string fk_table_name = from_ta.GetName();
					if (only_ref_table) {
						// With incoming set, only relationships whose referenced (to) table
						// matches tableName are kept; otherwise only those whose referencing
						// (from) table matches.
						if (incoming && !tZ.sU(pk_table_name, tableName)) {
							continue;
						}
						if (!incoming && !tZ.sU(fk_table_name, tableName)) {
							continue;
						}
					}
					RtR<DatabaseColumn> from_cols = f_m.GetFromColumns();
					RtR<DatabaseColumn> to_cols = f_m.GetToColumns();

					// For Orders.CustId referencing Customers.Id this gives "Customers_PK" and
					// "Customers_Orders_FK"; the PK name matches the one built by GetPrimaryKeys.
					string pk_name = pk_table_name + "_PK";
					string fk_name = pk_table_name + "_" +
					                 fk_table_name + "_FK";
					int i = 0;
					using (SQA<DatabaseColumn> colIt = from_cols.s()) {
						while (colIt.MoveNext()) {
							DatabaseColumn f_c = colIt.Current;
							// Columns are paired by position, so the i-th from column references
							// the i-th to column, and the key sequence starts at 1.
							DatabaseColumn t_c = to_cols.IO(i);
							string pk_col_name = t_c.GetName();
							string fk_col_name = f_c.GetName();
							fArray.Add(
								new EvdeFen.Sql.ForeignKeyInfo(
									(short) (i + 1), "EvdeFen", "Access",
									pk_table_name,
									pk_col_name, "EvdeFen", "Access",
									fk_table_name, fk_col_name, pk_name,
									fk_name, 7, null
								)
							);
							i++;
						}
					}
				}
			}
			return fArray.G(typeof(EvdeFen.Sql.ForeignKeyInfo));
		}

		public EvdeFen.Sql.PrimaryKeyInfo[] GetPrimaryKeys(string tableName) {
			RtR<string> tablenames = new RtR<string>();
			// An empty table name lists primary keys of every table returned by GetTables().
			if (tZ.JS(tableName)) {
				using (SQA<EvdeFen.Sql.TableInfo> it = GetTables().s()) {
					while (it.MoveNext()) {
						EvdeFen.Sql.TableInfo ti = it.Current;
						tablenames.Add(ti.GetTableName());
					}
				}
			} else {
				tablenames.Add(tableName);
			}
			RtR<EvdeFen.Sql.PrimaryKeyInfo> plist =
				new RtR<EvdeFen.Sql.PrimaryKeyInfo>();
			using (SQA<string> nameIt = tablenames.s()) {
				while (nameIt.MoveNext()) {
					string tname = nameIt.Current;
					// Key columns come from the cached column metadata; ii restarts at 1 for each
					// table, so a two-column key gives sequences 1 and 2.
					EvdeFen.Sql.ColumnInfo[] columns = GetColumns(tname);
					short ii = 1;
					string pk_name = tname + "_PK";
					foreach (EvdeFen.Sql.ColumnInfo ci in columns) {
						if (!ci.GetIsKey()) {
							continue;
						}
						plist.Add(
							new EvdeFen.Sql.PrimaryKeyInfo(
								ii, pk_name, "EvdeFen", "Access", tname,
								ci.GetColumnName(), null
							)
						);
						ii++;
					}
				}
			}
			return plist.G(typeof(EvdeFen.Sql.PrimaryKeyInfo));
		}


		public EvdeFen.Sql.ColumnInfo[] GetColumns(string tableName) {
			// tableName must not be null, and names differing only in case share one cache entry.
			string hn = tableName.ToUpper();
			if (m_columnsPool.ContainsKey(hn)) {
				return m_columnsPool.U(hn);
			}
			RtR<string[]> columns =
				new RtR<string[]>();
			columns.Add(new string[] {"*", "*"});
			// The column list comes from the provider's SELECT with the same "*", "*" entry
			// GetViews uses, not from the AccessFile.
			EvdeFen.Sql.IResultSet rs = _provider.SELECT(tableName, columns);
			EvdeFen.Sql.ColumnInfo[] metadata = rs.GetMetadata();
			m_columnsPool.d(hn, metadata);
			return metadata;
		}

		public CX GetRowCompareMode() {
			return m_rowCompareMode;
		}

		private void AddIndexInfos(string tablename, AccessFile eo,
		                           RtR<EvdeFen.Sql.IndexInfo> iList) {
			DatabaseTable ta = eo.GetTable(tablename);
			// A table the file does not return contributes no rows.
			if (ta != null) {
				RtR<AccessIndex> igroups = ta.GetIndexes();
				if (igroups != null) {
					using (SQA<AccessIndex> groupIt = igroups.s()) {
						while (groupIt.MoveNext()) {
							AccessIndex hgroup = groupIt.Current;
							string name = hgroup.GetName();
							RtR<IndexColumn> cols = hgroup.GetColumns();
							bool unique = hgroup.IsPrimaryKey();
							bool primary = hgroup.IsUnique();
							// Column positions within each index start at 0 and rise by one per
							// column.
							short ii = 0;
							using (SQA<IndexColumn> colIt = cols.s()) {
								while (colIt.MoveNext()) {
									IndexColumn hc = colIt.Current;
									string colname = hc.GetName();
									iList.Add(
										new EvdeFen.Sql.IndexInfo(
											"EvdeFen", "Access", tablename, name,
											colname, primary, unique, 3, "A",
											ii++, null
										)
									);
								}
							}
						}
					}
				}
			}
		}

		public EvdeFen.Sql.IndexInfo[] GetIndexes(string tableName) {
			AccessFile eo = GetFile(false);
			RtR<EvdeFen.Sql.IndexInfo> iList =
				new RtR<EvdeFen.Sql.IndexInfo>();

			// Listing all tables calls GetTables, whose GetFile(false) returns the same cached
			// file as eo.
			if (tZ.JS(tableName)) {
				using (SQA<EvdeFen.Sql.TableInfo> it = GetTables().s()) {
					while (it.MoveNext()) {
						EvdeFen.Sql.TableInfo ti = it.Current;
						AddIndexInfos(ti.GetTableName(), eo, iList);
					}
				}
			} else {
				AddIndexInfos(tableName, eo, iList);
			}
			return iList.G(typeof(EvdeFen.Sql.IndexInfo));
		}

	}
}
