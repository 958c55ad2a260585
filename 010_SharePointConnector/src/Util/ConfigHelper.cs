namespace SharePointConnector
{
	/// <summary>
	/// The script host's settings the operations read: its working folder and its trace log.
	/// </summary>
	internal static class ConfigHelper
	{
		/// <summary>
		/// The working folder of a script host (where schemas are written when no FileLocation is
		/// given); a data-provider connection runs in no such host, so it has none (null).
		/// </summary>
		public static string GetWorkingDirectory()
		{
			return null;
		}

		/// <summary>Writes the message to the trace listeners under its category.</summary>
		public static void Log(SharePointConnector.LogCategory arg0, string arg1)
		{
			System.Diagnostics.Trace.WriteLine(arg1, arg0.ToString());
		}
	}
}
