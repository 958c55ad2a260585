namespace SharePointConnector
{
	/// <summary>
	/// JsonArgBuilder: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class JsonArgBuilder
	{
		public JsonArgBuilder(object arg0, object arg1, object arg2, bool arg3)
		{
		}

		public void P(bool arg0)
		{
			throw new System.NotImplementedException("JsonArgBuilder.P");
		}

		public void v(string arg0, string arg1, object arg2)
		{
			throw new System.NotImplementedException("JsonArgBuilder.v");
		}
		public JsonArgBuilder()
		{
		}
	}
}
