using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Errors of the query rewriters: the code names the error, the message is the text as the code
	/// writes it, with the arguments put in. (EvdeFen keeps an internal class of this name for its
	/// own statements.)
	/// </summary>
	internal static class ExceptionFactory2 {
		public static DataAccessException a(string code, string message, object[] args) {
			return new DataAccessException(code, ExceptionFactory.S(message, args));
		}
	}
}
