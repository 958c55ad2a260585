using System;
using System.Data.Common;

namespace dcp210L {
	/// <summary>
	/// Base of AccessProviderFactory: the ADO.NET provider factory.
	/// </summary>
	public abstract class HR : DbProviderFactory {
	}
}
