using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using cos210O;
using System;
using EvdeFen.Sql;

namespace EvdeFen.Driver.Integration {
	/// <summary>Base of the EXECUTE operation (ProjectActionOperation): the part of TableOperationBase it needs.</summary>
	internal class ExecuteOperationBase : TableOperationBase {
}
}
