using System;

namespace cos210O {
	/// <summary>
	/// An engine error that carries its kind (a, an ExceptionKind number) and SQL state (U), which
	/// ErrorFactory.E copies onto the provider's exception.
	/// </summary>
	internal class EngineException : Exception {
		private readonly int kind;
		private readonly string sqlState;

		internal EngineException(int kind, string sqlState, string message) : base(message) {
			this.kind = kind;
			this.sqlState = sqlState;
		}

		public string U() {
			return sqlState;
		}

		public int a() {
			return kind;
		}
	}
}
