using System;
using System.Data.Common;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>The rows a stored procedure of a cache database returns: its command run as a reader.</summary>
	internal class CommandResultSet : DataReaderResultSet {
		public CommandResultSet(DbCommand command, QueryParameterCollection parameters, RealDbDataAccess owner)
			: base(command, command.ExecuteReader(), null, -1, owner) {
		}
	}
}
