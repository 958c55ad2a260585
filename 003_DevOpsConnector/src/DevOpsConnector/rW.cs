using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The message-table lookup of the connector's errors: the message is its own key (the text as
	/// the code writes it), passed through the table's Localize and given its arguments.
	/// </summary>
	internal static class rW {
		/// <summary>The code whose messages the table translates (none is set).</summary>
		internal static string R { get; set; }

		internal static DataAccessException y(ErrorMessages table, string code, string message, object[] args) {
			string text = table == null ? message : table.Localize(code, message);
			return new DataAccessException(code, ExceptionFactory.S(text, args));
		}
	}
}
