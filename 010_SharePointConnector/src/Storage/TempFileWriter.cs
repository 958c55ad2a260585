namespace SharePointConnector
{
	/// <summary>
	/// TempFileWriter: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class TempFileWriter : ITransformInput
	{
		public TempFileWriter(object arg0)
		{
		}

		public TempFileWriter(string arg0, bool arg1)
		{
		}

		public void Wj()
		{
			throw new System.NotImplementedException("TempFileWriter.Wj");
		}
	}
}
