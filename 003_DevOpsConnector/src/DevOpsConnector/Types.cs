using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Data type numbers the value casters switch on: the System.Data.DbType numbers that
	/// ColumnInfo.GetDataType returns (BIT has no DbType of its own and takes a number of its own).
	/// </summary>
	internal static class Types {
		internal const int TINYINT = 2;
		internal const int BIT = -7;
		internal const int BOOLEAN = 3;
		internal const int DATE = 5;
		internal const int TIMESTAMP = 6;
		internal const int DECIMAL = 7;
		internal const int FLOAT = 8;
		internal const int UUID = 9;
		internal const int SMALLINT = 10;
		internal const int INTEGER = 11;
		internal const int BIGINT = 12;
		internal const int VARCHAR = 16;
		internal const int TIME = 17;
	}
}
