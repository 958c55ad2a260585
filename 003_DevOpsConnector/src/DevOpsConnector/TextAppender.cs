using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal static class TextAppender {
		/// <summary>
		/// Static, with a params object[] argument and a dynamic result, so calls are checked only
		/// at run time.
		/// </summary>
		internal static dynamic b(params object[] args) { throw new NotImplementedException("TextAppender.b"); }
	}
}
