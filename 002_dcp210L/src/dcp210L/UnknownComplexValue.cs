using System;

namespace dcp210L {
	/// <summary>
	/// A value of a complex column of a kind the file library does not know, as its fields by name.
	/// </summary>
	internal class UnknownComplexValue {
	}
}
