/*
 * Declares an empty class with just a public parameterless constructor.
 */
namespace ProviderMetadata {
	internal class ProcedureUtilities {
		public ProcedureUtilities() {
		}
	}
}
