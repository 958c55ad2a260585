using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class ExecutorFactory : ICommandBuilder {
		internal dynamic VB(params object[] args) { throw new NotImplementedException("ExecutorFactory.VB"); }
	}
}
