using System;

namespace dcp210L {
	/// <summary>
	/// Makes the statement of a command: a stored procedure call (command type 4) or SQL text.
	/// </summary>
	internal sealed class CommandStatementFactory {
		public Yf OL(Xv connection, int commandType, string commandText) {
			if (commandType == 4) {
				return new ProcedureCallStatement(connection, commandText);
			}
			return new Yf(connection, commandType, commandText);
		}
	}
}
