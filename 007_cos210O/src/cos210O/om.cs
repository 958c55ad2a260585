using System.Collections;
using System.Collections.Generic;
using System.Data;
using System;
using System.Data.Common;
using EvdeFen.Sql;

namespace cos210O {
	/// <summary>
	/// Base of MicrosoftProjectCommand: keeps the last reader the command opened (O) and asks the
	/// derived command for its parsed text and its parameters.
	/// </summary>
	public abstract class om : DbCommand {
		internal DbDataReader O;

		internal abstract SqlParser GetSqlParser(string commandText);

		internal abstract QueryParameterCollection DeriveParameters();
	}
}
