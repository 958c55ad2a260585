namespace SharePointConnector
{
	/// <summary>
	/// RecordWriter: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class RecordWriter
	{
		public byte[] q()
		{
			throw new System.NotImplementedException("RecordWriter.q");
		}
	}
}
