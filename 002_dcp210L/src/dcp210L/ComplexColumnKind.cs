using System;

namespace dcp210L {
	/// <summary>
	/// The kind of a complex column.
	/// </summary>
	internal class ComplexColumnKind {
	}
}
