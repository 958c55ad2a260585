using System;

namespace dcp210L {
	/// <summary>
	/// One value of a multiple-value column.
	/// </summary>
	internal class MultipleValue {
	}
}
