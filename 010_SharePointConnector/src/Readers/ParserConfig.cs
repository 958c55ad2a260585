namespace SharePointConnector
{
	/// <summary>
	/// The settings of column type detection: the date formats to try (atc), the culture (D),
	/// the row-scan mark the JSON column parser sets (E) and whether percentages read as decimals
	/// (P).
	/// </summary>
	internal class ParserConfig
	{
		public string[] atc;

		public string D;

		public bool E;

		public bool P;

		/// <summary>The default settings.</summary>
		public static ParserConfig U()
		{
			return new ParserConfig();
		}
	}
}
