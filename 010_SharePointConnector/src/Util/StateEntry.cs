using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// The saved state of a paged JSON read: the cursor of the rows not yet handed out.
	/// </summary>
	internal class StateEntry : IDirectoryStore
	{
		public RSBIterator S;
	}
}
