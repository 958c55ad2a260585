using System;

namespace dcp210L {
	/// <summary>
	/// A value of a complex column.
	/// </summary>
	internal class ComplexValue {
	}
}
