using System;

namespace cos210O {
	/// <summary>
	/// The statement factory of a data connection: gV makes the statement of a command.
	/// </summary>
	internal class CommandStatementFactory {
		public mc gV(ProjectDataConnectionBase connection, int commandType, string commandText) {
			return new mc(connection, commandType, commandText);
		}
	}
}
