namespace SharePointConnector
{
	/// <summary>
	/// The charset names a schema.ini CharacterSet entry may give (ANSI, OEM, UNICODE), as the
	/// encoding names the readers take; other names pass through.
	/// </summary>
	internal static class CharsetNames
	{
		public static string P(string charset)
		{
			switch ((charset ?? "").ToUpperInvariant())
			{
				case "ANSI":
					return "windows-1252";
				case "OEM":
					return "ibm437";
				case "UNICODE":
					return "utf-16";
				default:
					return charset;
			}
		}
	}
}
