namespace SharePointConnector
{
	/// <summary>
	/// JsonValue2: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class JsonValue2
	{
		public string O()
		{
			throw new System.NotImplementedException("JsonValue2.O");
		}

		public string s()
		{
			throw new System.NotImplementedException("JsonValue2.s");
		}
	}
}
