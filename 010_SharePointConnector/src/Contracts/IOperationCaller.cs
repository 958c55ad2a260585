namespace SharePointConnector
{
	/// <summary>
	/// IOperationCaller: compile-level declaration; members are added from its callers.
	/// </summary>
	internal interface IOperationCaller
	{
		void Call(object arg0, object arg1);

		void Call(object arg0, RSSBus.RSBItem arg1, object arg2);
	}
}
