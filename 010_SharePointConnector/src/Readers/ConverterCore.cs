namespace SharePointConnector
{
	/// <summary>
	/// The base of the JSON readers: the first failure met while reading (i), kept until the read
	/// ends, and the reader's start state (p).
	/// </summary>
	internal class ConverterCore : NameUtilities
	{
		public static object p;

		public System.Exception i;
	}
}
