using System;

namespace DevOpsConnector {
	/// <summary>
	/// How a type registered with a reader relates to one already registered under its name.
	/// </summary>
	internal static class TypeRegistryOptions {
		internal enum RegistrationMode {
			Add,
			Replace
		}
	}
}
