using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class CreateSchemaOperation {
	}
}
