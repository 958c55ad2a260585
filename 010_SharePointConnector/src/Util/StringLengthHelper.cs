namespace SharePointConnector
{
	/// <summary>
	/// The length of a text, 0 for none.
	/// </summary>
	internal static class StringLengthHelper
	{
		public static int O(object arg0)
		{
			string text = arg0 as string;
			return text == null ? 0 : text.Length;
		}
	}
}
