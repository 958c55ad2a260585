using System;
using cos210O;

namespace EvdeFen.Http {
	/// <summary>
	/// Receives each item an operation called through OperationContext.Bj pushes.
	/// </summary>
	internal interface IItemReceiver {
		void eF(OperationItem item);
	}
}
