namespace SharePointConnector
{
	/// <summary>
	/// The base of the JSON readers: the first failure met while reading (i), kept until the read
	/// ends, and the mark of a line-delimited read (p: a reader whose mode, ajz, is p reads one
	/// document per line, each a row at the root).
	/// </summary>
	internal class ConverterCore : NameUtilities
	{
		public static readonly object p = new object();

		public System.Exception i;
	}
}
