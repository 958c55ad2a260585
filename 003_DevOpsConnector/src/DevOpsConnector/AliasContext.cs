using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class AliasContext {
		internal dynamic E { get; set; }
		internal dynamic F { get; set; }
		internal bool I { get; set; }
		internal dynamic V { get; set; }
		internal bool Z { get; set; }
		internal int bxc { get; set; }
		internal dynamic bxe { get; set; }
		internal dynamic bxh { get; set; }
		internal dynamic bxi { get; set; }
		/// <summary>
		/// The cache options of a connection string (GetFullConnectionString): F the storegmtdatetime
		/// of ConvertDateTimeToGMT, E the commandtimeout in seconds of CacheCommandTimeout (30, as the
		/// cache data access takes it, when not set), bxe ReplaceInvalidDatesWithNull. No setting of
		/// the part gives the others; they keep their defaults. The other arguments are not read.
		/// </summary>
		internal static AliasContext h(string connectionString, params object[] unused) {
			ObjectDictionary settings = ColumnLister.X(connectionString);
			return new AliasContext { F = StringUtil.yc((string)settings.T("convertdatetimetogmt"), false), E = StringUtil.P((string)settings.T("cachecommandtimeout"), 30), bxe = StringUtil.yc((string)settings.T("replaceinvaliddateswithnull"), false) };
		}
		internal bool bwz { get; set; }
	}
}
