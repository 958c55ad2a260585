namespace RSSBus
{
	/// <summary>
	/// RSBCancellation: compile-level declaration; members are added from its callers.
	/// </summary>
	public class RSBCancellation
	{
	}
}
