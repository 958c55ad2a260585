using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A request the service asks to be sent again later (throttling): the wait it asks for, in
	/// milliseconds (0 or less: none given).
	/// </summary>
	internal class EmptyIteratorException : DataAccessException {
		private readonly int retryDelay;

		public EmptyIteratorException(string message, int retryDelay) : base("429", message) {
			this.retryDelay = retryDelay;
		}

		public int GetRetryDelay() {
			return retryDelay;
		}
	}
}
