using System;

namespace dcp210L {
	/// <summary>
	/// Base of the connection property catalogues (AccessPropertyCatalogue and its older copies), each a flat list of
	/// strings, 16 to a property.
	/// </summary>
	internal abstract class AO {
	}
}
