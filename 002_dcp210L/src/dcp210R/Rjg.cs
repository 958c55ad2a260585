using System;
using dcp210L;

namespace dcp210R {
	/// <summary>
	/// Marks the aggregate nodes (RjM) of the expression runtime.
	/// </summary>
	internal interface Rjg {
	}
}
