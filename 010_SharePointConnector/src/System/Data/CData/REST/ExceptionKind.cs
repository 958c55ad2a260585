namespace System.Data.CData.REST
{
	/// <summary>
	/// ExceptionKind: compile-level declaration; members are added from its callers.
	/// </summary>
	public enum ExceptionKind
	{
		OtherError
	}
}
