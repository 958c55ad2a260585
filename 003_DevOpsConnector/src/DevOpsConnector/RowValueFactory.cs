using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class RowValueFactory {
		internal static dynamic Convert(params object[] args) { throw new NotImplementedException("RowValueFactory.Convert"); }
		internal static dynamic CreateDefault(params object[] args) { throw new NotImplementedException("RowValueFactory.CreateDefault"); }
		internal static dynamic NormalizeDateTime(params object[] args) { throw new NotImplementedException("RowValueFactory.NormalizeDateTime"); }
		/// <summary>
		/// Static and settable, so one value is shared by all callers. It is null until assigned.
		/// </summary>
		internal static dynamic Types { get; set; }
	}
}
