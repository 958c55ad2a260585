using System;
using System.Data.Common;
using EvdeFen.Sql;

namespace dcp210L {
	/// <summary>
	/// Base of AccessCommand: keeps the last reader the command opened (n) and asks the derived
	/// command for its parsed text and its parameters.
	/// </summary>
	public abstract partial class Qu : DbCommand {
		internal DbDataReader n;

		internal abstract SqlParser GetSqlParser(string commandText);

		internal abstract QueryParameterCollection DeriveParameters();
	}
}
