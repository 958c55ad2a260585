using System;

namespace cos210O {
	/// <summary>An error of a low-level component, as its adapter reports it.</summary>
	internal class UhY : Exception {
		internal UhY(RPP cause) : base(cause == null ? null : cause.Message, cause) {
		}
	}
}
