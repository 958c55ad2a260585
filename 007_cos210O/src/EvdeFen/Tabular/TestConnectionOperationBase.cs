using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using cos210O;
using System;
using EvdeFen.Sql;

namespace EvdeFen.Tabular {
	/// <summary>Base of the connection test (TestConnectionOperation): the part of TableOperationBase it needs.</summary>
	internal class TestConnectionOperationBase : TableOperationBase {
		public virtual void eF(OperationItem item) {
		}
}
}
