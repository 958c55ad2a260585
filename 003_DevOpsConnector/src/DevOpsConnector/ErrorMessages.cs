using EvdeFen.Sql;
using System;


using EvdeFen;
using EvdeFen.Semantic.Options;

namespace DevOpsConnector {
	// Singleton class to process the errors from the connector & server
	// custom as the string contains {} & the formatting function attempts to further format which throws error.
	internal class ErrorMessages : yM {
		
		/// <summary>
		/// The message is a key in the messages table. Its arguments are given separately and not
		/// formatted into the string first, because the messages contain {} placeholders.
		/// </summary>
		public static DataAccessException Create(string code, string message, params object[] args) {
			var errMessage = rW.y(Instance, code, message, args);
			return errMessage;
		}

		private CacheDictionary<string, string> messages;

		private ErrorMessages() {
			this.messages = new CacheDictionary<string, string>();
			// {0} -- column, {1} -- table
			this.messages.c("Column {0} is required to retrieve the results from {1} table", "");
			this.messages.c("Operator {0} not supported", "");
			this.messages.c("The query field is not specified.", "");
			this.messages.c("When specifying the {0} you should also specify a search term.", "");
		}
		public static ErrorMessages Instance = new ErrorMessages();

		/// <summary>
		/// Translation is only tried for the code rW.R; an empty translation keeps the original
		/// message.
		/// </summary>
		public string Localize(string code, string message) {
			String val = message;
			if (code.Equals(rW.R)) {
				var valueToSet = this.messages.P(message);
				if (!StringUtil.QL(valueToSet)) {
					val = valueToSet;
				}
			}
			return val;
		}
	}
}
