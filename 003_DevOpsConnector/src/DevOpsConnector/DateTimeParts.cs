/*
 * Holds plain value objects for the parts of date, time and timestamp column values, a family of
 * event classes that each fix an integer event type through the base constructor, and
 * MySqlCdcResultSet, a forward-only result set over row-change events. SetPosition supplies the
 * server id, file name and position. The first Next then runs SYS_COM_BINLOG_DUMP with those
 * values and a download folder, and opens a BinlogReader on the file. Next walks events from the
 * reader, keeps only row events whose table map matches the configured schema and table, and steps
 * through each event's row images one at a time. GetValue maps each exposed column to its table
 * column and converts the part holders into IntervalValue or TimeSpanParts values, while one or
 * two trailing columns carry the log position key and, for keyed tables, a deleted flag.
 */
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
    /// <summary>
    /// GetValue's data type 5 branch reads only Year, Month and Day from this holder; the type 6
    /// branch passes all seven parts to IntervalValue.
    /// </summary>
    internal sealed class DateTimeParts {
        /// <summary>
        /// Shared instance with every part set to 0.
        /// </summary>
        public static DateTimeParts Zero = new DateTimeParts(0, 0, 0, 0, 0, 0, 0);

        public readonly int Year;

        public readonly int Month;

        public readonly int Day;

        public readonly int Hour;

        public readonly int Minute;

        public readonly int Second;

        public readonly int Fraction;

        public DateTimeParts(int year, int month, int day, int hour, int minute, int second, int fraction) {
            Year = year;
            Month = month;
            Day = day;
            Hour = hour;
            Minute = minute;
            Second = second;
            Fraction = fraction;
        }

        /// <summary>
        /// Parts are joined without zero padding, so parts 1, 2, 3, 4, 5, 6, 7 give "1:2:3
        /// 4:5:6.7".
        /// </summary>
        public override string ToString() {
            return Year + ":" + Month + ":" + Day + " " + Hour + ":" + Minute + ":" + Second + "." + Fraction;
        }
    } // end of class DateTimeParts
} // end of namespace

namespace DevOpsConnector {
    /// <summary>
    /// GetValue's data type 17 branch reads only Hours, Minutes, Seconds and Microseconds; Days and
    /// IsNegative are not used there.
    /// </summary>
    internal sealed class TimeParts {
        public readonly int Days;

        public readonly bool IsNegative;

        public readonly int Hours;

        public readonly int Minutes;

        public readonly int Seconds;

        public readonly int Microseconds;

        public static TimeParts Zero = new TimeParts(0, true, 0, 0, 0, 0);

        public TimeParts(int days, bool isNegative, int hours, int minutes, int seconds, int microseconds) {
            Days = days;
            IsNegative = isNegative;
            Hours = hours;
            Minutes = minutes;
            Seconds = seconds;
            Microseconds = microseconds;
        }

        /// <summary>
        /// Days and IsNegative are left out, so hours 1, minutes 2, seconds 3 and microseconds 45
        /// give "1:2:3.45".
        /// </summary>
        public override string ToString() {
            return Hours + ":" + Minutes + ":" + Seconds + "." + Microseconds;
        }
    } // end of class TimeParts
} // end of namespace

namespace DevOpsConnector {
    /// <summary>
    /// GetValue's data type 6 branch turns these two parts into ticks added to a fixed tick base.
    /// </summary>
    internal sealed class TimestampParts {
        public readonly int Seconds;

        public readonly int Microseconds;

        public TimestampParts(int seconds, int microseconds) {
            Seconds = seconds;
            Microseconds = microseconds;
        }

        /// <summary>
        /// Microseconds are appended unpadded, so 5 seconds and 7 microseconds print as "5.7".
        /// </summary>
        public override string ToString() {
            return Seconds + "." + Microseconds;
        }
    } // end of class TimestampParts
} // end of namespace

namespace DevOpsConnector {
    /// <summary>
    /// EventType is fixed at construction, while Timestamp and LogPosition stay writable and no
    /// constructor shown sets them.
    /// </summary>
    internal class BinlogEvent {
        public readonly int EventType;

        public int Timestamp;

        public int LogPosition;

        public BinlogEvent(int eventType) {
            EventType = eventType;
        }
    } // end of class BinlogEvent
} // end of namespace

namespace DevOpsConnector {
    internal class StartEvent : BinlogEvent {
        public int BinlogVersion;

        public string ServerVersion;

        public int CreateTimestamp;

        internal static char[] Digits;

        /// <summary>
        /// Fixes the event type code at 1; each subclass below passes its own constant the same
        /// way, except RowsEvent, which takes the code from its caller.
        /// </summary>
        public StartEvent()
            : base(1) {
        }
    } // end of class StartEvent
} // end of namespace

namespace DevOpsConnector {
    internal class FormatDescriptionEvent : BinlogEvent {
        public int BinlogVersion;

        public string ServerVersion;

        public int CreateTimestamp;

        public int HeaderLength;

        public byte[] PostHeaderLengths;

        public FormatDescriptionEvent()
            : base(15) {
        }
    } // end of class FormatDescriptionEvent
} // end of namespace

namespace DevOpsConnector {
    internal class RotateEvent : BinlogEvent {
        public long NextPosition;

        public string BinlogFileName;

        public int ExtraFlags;

        public RotateEvent()
            : base(4) {
        }
    } // end of class RotateEvent
} // end of namespace

namespace DevOpsConnector {
    internal class QueryEvent : BinlogEvent {
        public int ThreadId;

        public int ExecutionTime;

        public int ErrorCode;

        public string SchemaName;

        public string Statement;

        public QueryEvent()
            : base(2) {
        }
    } // end of class QueryEvent
} // end of namespace

namespace DevOpsConnector {
    internal class TableMapEvent : BinlogEvent {
        public byte[] ColumnTypes;

        public int TableId;

        public string TableName;

        public string SchemaName;

        public int[] ColumnMetadata;

        public int[] ColumnMetadataIndexes;

        public byte[] NullBitmap;

        public TableMapEvent()
            : base(19) {
        }
    } // end of class TableMapEvent
} // end of namespace

namespace DevOpsConnector {
    /// <summary>
    /// Takes its event type from the caller because Next sorts codes 20 to 25 and 30 to 32 into
    /// three handling groups on this one class.
    /// </summary>
    internal class RowsEvent : BinlogEvent {
        public byte[] ColumnBitmap;

        public int ColumnCount;

        public byte[] NullBitmap;

        /// <summary>
        /// Each row image is an object array indexed by table column position; GetValue reads it
        /// through columnMap, and a shorter array yields null for positions it lacks.
        /// </summary>
        public ItemList<object[]> Rows;

        /// <summary>
        /// Next reads this list instead of Rows for event types 21, 24 and 31.
        /// </summary>
        public ItemList<object[]> UpdatedRows;

        public RowsEvent(int eventType)
            : base(eventType) {
        }
    } // end of class RowsEvent
} // end of namespace

namespace DevOpsConnector {
    internal class MySqlCdcResultSet : IResultSet {
        /// <summary>
        /// Joins with commas and no escaping, so BuildKey("f", "120") gives "mysql_cdc,f,120".
        /// </summary>
        public static string BuildKey(string fileName, string position) {
            return "mysql_cdc," + fileName + "," + position;
        }

        /// <summary>
        /// Builds metadata from the requested columns, then appends log_pos and, only when some
        /// table column is a key, _cdatasync_deleted; it also fills columnMap. columns must hold at
        /// least one element because columns[0] is read.
        /// </summary>
        public MySqlCdcResultSet(DatabaseConnection connection, SqlTable table, ColumnInfo[] columns, ColumnInfo[] tableColumns) {
            // hasKey decides both the metadata length and whether delete events are delivered by
            // Next.
            foreach (ColumnInfo current in tableColumns) {
                if (current.GetIsKey()) {
                    hasKey = true;
                    break;
                }
            }
            // Example: three requested columns give 5 entries with a key, where indexes 3 and 4
            // are the extra columns, or 4 entries without one.
            int num = hasKey ? columns.Length + 2 : columns.Length + 1;
            MetaInfo[] array = new MetaInfo[num];
            int num2 = columns[0].GetOrdinal();
            columnMap = new int[columns.Length];
            for (int i = 0; i < columns.Length; i++) {
                int dataType = columns[i].GetDataType();
                int columnSize = columns[i].GetColumnSize();
                // Columns of data type 3 are exposed as type 12 with their precision as size, so
                // GetValue(int) sends them through the type 12 branch.
                if (dataType == 3) {
                    dataType = 12;
                    columnSize = columns[i].GetPrecision();
                }
                array[i] = new MetaInfo(columns[i].GetOrdinal(), columns[i].GetCatalogName(), columns[i].GetSchemaName(), columns[i].GetTableName(), columns[i].GetTableName(), columns[i].GetColumnName(), columns[i].GetColumnName(), dataType, columns[i].GetBinaryDataType(), columnSize, columns[i].GetPrecision(), columns[i].GetScale(), false, false, false, true, false, false, false, columns[i].GetDescription(), columns[i].GetReference(), InfoUtilities.GetExtraInfo(columns[i]));
                // Tracks the largest ordinal so the extra columns come after every real one:
                // ordinals 1, 5, 3 give log_pos ordinal 6 and _cdatasync_deleted ordinal 7.
                num2 = ((columns[i].GetOrdinal() > num2) ? columns[i].GetOrdinal() : num2);
                // Stores the first table column index j for which StringUtil.yr returns true on
                // the two names; if none does, the entry keeps its default of 0.
                for (int j = 0; j < tableColumns.Length; j++) {
                    if (StringUtil.yr(tableColumns[j].GetColumnName(), columns[i].GetColumnName())) {
                        columnMap[i] = j;
                        break;
                    }
                }
            }
            // log_pos sits at index columns.Length, which is metadata.Length - 2 with a key and
            // metadata.Length - 1 without one, matching the checks in GetValue.
            array[columns.Length] = new MetaInfo(num2 + 1, columns[0].GetCatalogName(), columns[0].GetSchemaName(), columns[0].GetTableName(), columns[0].GetTableName(), "log_pos", "log_pos", 16, 0, 10, 0, 0, false, false, false, true, false, false, false, "", null, null);
            if (hasKey) {
                array[columns.Length + 1] = new MetaInfo(num2 + 2, columns[0].GetCatalogName(), columns[0].GetSchemaName(), columns[0].GetTableName(), columns[0].GetTableName(), "_cdatasync_deleted", "_cdatasync_deleted", 3, 0, 5, 0, 0, false, false, false, true, false, false, false, "", null, null);
            }
            metadata = array;
            this.connection = connection;
            this.table = table;
        }

        /// <summary>
        /// Must be called before the first Next, which passes these values to SYS_COM_BINLOG_DUMP;
        /// a RotateEvent later replaces binlogFileName and binlogPosition.
        /// </summary>
        public void SetPosition(int serverId, string binlogFileName, int binlogPosition) {
            this.serverId = serverId;
            this.binlogFileName = binlogFileName;
            this.binlogPosition = binlogPosition;
        }

        /// <summary>
        /// Always returns false and changes no state.
        /// </summary>
        public bool Previous() {
            bool result = false;
            return result;
        }

        /// <summary>
        /// Runs a state machine: 1 dumps and opens the file, 2 scans for the next matching row
        /// event, 3 steps within the current event's rows, and 4 means the stream is done. Moves
        /// back to 1 or 2 happen through recursive calls to Next.
        /// </summary>
        public bool Next() {
            if (state == 1) {
                // A position of 4 or less passes -1 to reader.d instead of the position, as
                // happens after every rotation, which resets binlogPosition to 4.
                bool flag = binlogPosition > 4;
                SQLQuery sqlQuery = new SQLQuery(SqlParser.Parse("SYS_COM_BINLOG_DUMP"), 4);
                DataStatement2 statement = new DataStatement2(null, sqlQuery);
                QueryParameterCollection queryParameterCollection = new QueryParameterCollection();
                queryParameterCollection.Add(new QueryParameter("server_id", 11, serverId));
                queryParameterCollection.Add(new QueryParameter("binlog_filename", 16, binlogFileName));
                queryParameterCollection.Add(new QueryParameter("binlog_pos", 11, binlogPosition));
                queryParameterCollection.Add(new QueryParameter("download_folder", 16, downloadFolder));
                IResultSet resultSet = null;
                try {
                    resultSet = connection.ExecuteQuery(statement, queryParameterCollection, 0);
                } catch (Exception ex) {
                    throw new DataAccessException("[MySQLCDCResultSet]", StringUtil.GI("Failed to call SYS_COM_BINLOG_DUMP, error: {0}. Parameters: server_id={1}, binlog_filename={2}, binlog_pos={3}, download_folder={4}.", new string[] {
                        StringUtil.LD(ex), 
                        serverId.ToString(), 
                        binlogFileName, 
                        binlogPosition.ToString(), 
                        downloadFolder
                    }), ex);
                } finally {
                    // The dump result set is closed whether or not the call threw and its rows are
                    // never read; a failure is rethrown as DataAccessException with every
                    // parameter in the message.
                    if (resultSet != null) {
                        resultSet.Close();
                    }
                }
                reader = new BinlogReader();
                reader.d(StringUtil.X(downloadFolder, binlogFileName), flag ? binlogPosition : -1);
                reader.y(true);
                // Setting state 2 lets control fall through into the scan below within this same
                // call.
                state = 2;
            }
            if (state == 2) {
                BinlogEvent binlogEvent;
                // The loop ends when reader.Qr() returns null; events that are neither row events
                // nor RotateEvent are passed over with no call on the reader.
                while ((binlogEvent = reader.Qr()) != null) {
                    if (binlogEvent is RowsEvent) {
                        TableMapEvent tableMap = reader.S();
                        // The schema name is compared with table.GetSchema() and the table name with
                        // table.GetName(). Events for any other table are passed over through
                        // reader.QC(); matching ones go through reader.Qh().
                        if (!tableMap.SchemaName.Equals(table.GetSchema()) || !tableMap.TableName.Equals(table.GetName())) {
                            reader.QC();
                        } else {
                            reader.Qh();
                            RowsEvent rowsEvent = (RowsEvent)binlogEvent;
                            int c = rowsEvent.EventType;
                            // Codes 20, 23 and 30 read Rows and codes 21, 24 and 31 read
                            // UpdatedRows, both with isDeleted false; codes 22, 25 and 32 read
                            // Rows with isDeleted true, and any other code throws.
                            switch (c) {
                            case 20:
                            case 23:
                            case 30:
                                isDeleted = false;
                                rows = rowsEvent.Rows;
                                break;
                            case 21:
                            case 24:
                            case 31:
                                isDeleted = false;
                                rows = rowsEvent.UpdatedRows;
                                break;
                            case 22:
                            case 25:
                            case 32:
                                // Without a key there is no deleted column to report, so delete
                                // events are dropped; continue here resumes the while loop, not
                                // the switch.
                                if (!hasKey) {
                                    continue;
                                }
                                isDeleted = true;
                                rows = rowsEvent.Rows;
                                break;
                            default:
                                throw new DataAccessException("[MySQLCDCResultSet]", "The type of ROW_EVENT is unknown.");
                            }
                            // Skipping empty or null lists means state 3 never starts where
                            // rowIndex 0 has no row.
                            if (rows == null || rows.GetCount() == 0) {
                                continue;
                            }
                            // The key joins the current file name with StringUtil.Tz(reader.I())
                            // and is shared by every row of this event.
                            logPosition = MySqlCdcResultSet.BuildKey(binlogFileName, StringUtil.Tz(reader.I()));
                            rowIndex = 0;
                            // rowCount counts delivered rows: the first row of each event is
                            // counted here and the later rows in state 3.
                            rowCount++;
                            state = 3;
                            return true;
                        }
                    } else {
                        if (binlogEvent is RotateEvent) {
                            // reader.h() and StringUtil.Tu are called with the old file name
                            // before binlogFileName is replaced, since the old name is lost
                            // afterwards.
                            reader.h();
                            StringUtil.Tu(StringUtil.X(downloadFolder, binlogFileName));
                            RotateEvent rotateEvent = (RotateEvent)binlogEvent;
                            binlogFileName = rotateEvent.BinlogFileName;
                            // Position 4 is sent to the next dump and makes the state 1 flag
                            // false.
                            binlogPosition = 4;
                            state = 1;
                            if (connection != null) {
                                connection.c("This is a ROTATE_EVENT, will download the next binlog file: " + rotateEvent.BinlogFileName, 2);
                            }
                            // The recursive call runs state 1 again, with a new dump and a new
                            // BinlogReader for the next file; each rotation met in one call adds a
                            // level of recursion.
                            return Next();
                        }
                    }
                }
                // With state 4, this call and every later one fall through to return false.
                state = 4;
            }
            if (state == 3) {
                // Example: with 3 rows, successive calls move rowIndex from 0 to 1 to 2, and the
                // call after that goes back to scanning for the next event.
                if (rowIndex == rows.GetCount() - 1) {
                    state = 2;
                    return Next();
                }
                rowIndex++;
                rowCount++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always returns false and changes no state.
        /// </summary>
        public bool Absolute(int row) {
            bool result = false;
            return result;
        }

        /// <summary>
        /// Uses whatever binlogFileName is current, which after a rotation is the newest file;
        /// state is left unchanged.
        /// </summary>
        public void Close() {
            if (reader != null) {
                reader.h();
                StringUtil.Tu(StringUtil.X(downloadFolder, binlogFileName));
            }
        }

        public ColumnInfo[] GetMetadata() {
            return metadata;
        }

        public object GetValue(int index) {
            // Uses the metadata type, so columns declared as type 3 arrive here as type 12.
            return GetValue(index, metadata[index].GetDataType());
        }

        public object GetValue(int index, int dataType) {
            // Extra columns are matched from the end and returned before columnMap or the data
            // type is used.
            if (hasKey) {
                if (index == metadata.Length - 1) {
                    return isDeleted;
                }
                if (index == metadata.Length - 2) {
                    return logPosition;
                }
            } else if (index == metadata.Length - 1) {
                return logPosition;
            }
            // A row image may hold fewer values than the column's table position, for example when
            // the event carries only some columns. Those columns read as null.
            index = columnMap[index];
            if (index >= rows.ItemAt(rowIndex).Length) {
                return null;
            }
            object obj = rows.ItemAt(rowIndex)[index];
            if (obj == null) {
                return null;
            }
            switch (dataType) {
            case 2:
                return converter.GetValueAsByte(obj, 0);
            case 10:
                return (short)converter.GetValueAsInt(obj, 0);
            case 11:
                return converter.GetValueAsInt(obj, 0);
            case 12:
                if (obj is byte[]) {
                    byte[] array = (byte[])obj;
                    long num = 0L;
                    int num2 = 0;
                    // Byte arrays are read big-endian: {1, 2} gives 2 from the last byte plus 1
                    // shifted left by 8, for a total of 258.
                    for (int i = array.Length - 1; i >= 0; i--) {
                        num += (long)array[i] << num2++ * 8;
                    }
                    return num;
                }
                return converter.GetValueAsLong(obj, 0L);
            case 7:
            case 21:
                return converter.GetValueAsDecimal(obj, new Decimal(0));
            case 15:
                return converter.GetValueAsFloat(obj, 0f);
            case 8:
                return converter.GetValueAsDouble(obj, 0.0);
            case 16:
                if (obj is byte[]) {
                    return StringUtil.LX((byte[])obj);
                }
                return converter.GetValueAsString(obj, null);
            case 1:
                if (obj is byte[]) {
                    return obj;
                }
                if (obj is string) {
                    return StringUtil.Lc((string)obj);
                }
                return converter.y(obj, null);
            // Only the hour, minute, second and microsecond parts are used; the microseconds go in
            // as whole milliseconds. Days and the sign flag are not carried over.
            case 17: {
                TimeParts timeParts = (TimeParts)obj;
                // Integer division truncates, so 123999 microseconds become 123.
                TimeSpanParts result = TimeSpanParts.B(timeParts.Hours, timeParts.Minutes, timeParts.Seconds, timeParts.Microseconds / 1000);
                return result;
            }
            case 5:
                if (obj is DateTimeParts) {
                    DateTimeParts parts = (DateTimeParts)obj;
                    IntervalValue dateTime = new IntervalValue(parts.Year, parts.Month, parts.Day);
                    dateTime.ig(1);
                    return dateTime;
                }
                // A plain int is used as the year with month and day 1, so 7 becomes year 7, month
                // 1, day 1.
                if (obj is int) {
                    IntervalValue dateTime = new IntervalValue((int)obj, 1, 1);
                    dateTime.ig(1);
                    return dateTime;
                }
                return converter.GetValueAsRSBDateTime(obj, null);
            case 6:
                if (obj is DateTimeParts) {
                    DateTimeParts parts = (DateTimeParts)obj;
                    IntervalValue dateTime = new IntervalValue(parts.Year, parts.Month, parts.Day, parts.Hour, parts.Minute, parts.Second, parts.Fraction);
                    dateTime.Z(dateTime.Av());
                    return dateTime;
                }
                if (obj is TimestampParts) {
                    TimestampParts timestamp = (TimestampParts)obj;
                    // 621355968000000000 is the tick count of 1970-01-01 in .NET ticks of 100 ns.
                    // Seconds are scaled by 10,000,000 ticks. Microseconds are multiplied by
                    // 10 ticks here.
                    long maxValue = 621355968000000000L;
                    // Example: Seconds 1 and Microseconds 5 give the base plus 10,000,000 plus 50
                    // ticks.
                    IntervalValue dateTime = new IntervalValue(maxValue + (long)timestamp.Seconds * 1000L * 10000L + (long)timestamp.Microseconds * 10L);
                    return dateTime;
                }
                return converter.GetValueAsRSBDateTime(obj, null);
            case 3:
                return converter.GetValueAsBoolean(obj, false);
            }
            // Data types without a branch here return the stored object unchanged.
            return obj;
        }

        public int GetColumnCount() {
            return metadata.Length;
        }

        /// <summary>
        /// Counts every row Next has delivered so far, across all events and files.
        /// </summary>
        public int GetRowsAffected() {
            return rowCount;
        }

        /// <summary>
        /// Does nothing; the watcher is not stored.
        /// </summary>
        public void AddNextPageWatcher(INextPageWatcher watcher) {
        }

        public static string[] SplitFields(string value) {
            string[] array = StringHelper.P(value, ",");
            return array;
        }

        /// <summary>
        /// Indexed by requested column position; each entry is the table column position used to
        /// index a row image.
        /// </summary>
        private int[] columnMap;

        private int rowCount;

        /// <summary>
        /// Starting position for the dump; values above 4 are also passed to reader.d.
        /// </summary>
        private int binlogPosition;

        /// <summary>
        /// Index into rows of the row currently exposed; it is meaningful only once Next has
        /// returned true.
        /// </summary>
        private int rowIndex;

        /// <summary>
        /// 1 before the first dump or after a rotation, 2 while scanning, 3 while on a row, 4 when
        /// finished.
        /// </summary>
        private int state = 1;

        private DatabaseConnection connection;

        private SqlTable table;

        private string downloadFolder = StringUtil.R();

        /// <summary>
        /// Key built by BuildKey for the current event and returned as the log_pos value.
        /// </summary>
        private string logPosition;

        private bool hasKey = false;

        /// <summary>
        /// True while the current rows came from a delete event; returned as the _cdatasync_deleted
        /// value.
        /// </summary>
        private bool isDeleted;

        private MetaInfo[] metadata;

        private Dialect dialect = new MySQLDialect();

        /// <summary>
        /// Row list of the current event, taken from either Rows or UpdatedRows.
        /// </summary>
        private ItemList<object[]> rows;

        private string binlogFileName;

        private int serverId;

        private ValueConverter2 converter = new ValueConverter2();

        /// <summary>
        /// Null until the first Next reaches state 1, which is why Close checks it before use.
        /// </summary>
        private BinlogReader reader;
    }
}
