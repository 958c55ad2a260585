using System;
using dcp210L;

namespace dcp210R {
	/// <summary>
	/// What an expression node is bound against when it is prepared (Tu): the rows' columns.
	/// </summary>
	internal sealed class BoundColumns {
	}
}
