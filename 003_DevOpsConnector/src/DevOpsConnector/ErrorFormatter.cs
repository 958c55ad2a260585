using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// An error raised with a message only; its statics give the text an error is reported with:
	/// its message, or the type name when it has none.
	/// </summary>
	internal class ErrorFormatter : DataAccessException {
		public ErrorFormatter(string message) : base("", message) {
		}

		public static string y(Exception error) {
			return GetMessage(error);
		}

		public static string GetMessage(Exception error) {
			if (error == null) return "";
			return string.IsNullOrEmpty(error.Message) ? error.GetType().Name : error.Message;
		}

		public static string Format(Exception error) {
			return GetMessage(error);
		}
	}
}
