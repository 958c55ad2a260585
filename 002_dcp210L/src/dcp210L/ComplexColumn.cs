using System;

namespace dcp210L {
	/// <summary>
	/// The complex column a complex value belongs to (attachments, multiple values or version history).
	/// </summary>
	internal class ComplexColumn {
	}
}
