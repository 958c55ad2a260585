namespace SharePointConnector
{
	/// <summary>
	/// CallbackCollector: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class CallbackCollector
	{
		public CallbackCollector(object arg0, bool arg1)
		{
		}

		public System.Exception GetError()
		{
			throw new System.NotImplementedException("CallbackCollector.GetError");
		}

		public System.Exception I()
		{
			throw new System.NotImplementedException("CallbackCollector.I");
		}
	}
}
