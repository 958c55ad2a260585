namespace DevOpsConnector {
	/// <summary>
	/// The base SelectCommand names for a paged read: PagedQueryHandlerBase under that name.
	/// </summary>
	internal abstract class Gen : PagedQueryHandlerBase {
	}
}
