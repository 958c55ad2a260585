namespace SharePointConnector
{
	/// <summary>
	/// IntStack: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class IntStack
	{
		public IntStack(int arg0)
		{
		}

		public int a()
		{
			throw new System.NotImplementedException("IntStack.a");
		}

		public void n(int arg0)
		{
			throw new System.NotImplementedException("IntStack.n");
		}

		public int v()
		{
			throw new System.NotImplementedException("IntStack.v");
		}
	}
}
