namespace SharePointConnector
{
	/// <summary>
	/// Job: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class Job
	{
		public object JsonValue;
	}
}
