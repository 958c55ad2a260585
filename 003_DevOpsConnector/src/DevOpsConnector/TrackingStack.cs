using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// GetCount, PeekAt, Pop and Push take params object[] and return dynamic, so argument counts
	/// and types are checked only at run time.
	/// </summary>
	internal class TrackingStack<T> {
		internal dynamic GetCount(params object[] args) { throw new NotImplementedException("TrackingStack.GetCount"); }
		internal dynamic PeekAt(params object[] args) { throw new NotImplementedException("TrackingStack.PeekAt"); }
		internal dynamic Pop(params object[] args) { throw new NotImplementedException("TrackingStack.Pop"); }
		internal dynamic Push(params object[] args) { throw new NotImplementedException("TrackingStack.Push"); }
	}
}
