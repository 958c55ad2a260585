/*
 * Assert passes its condition to Verify with a fixed "Assertion" message.
 */
namespace SharePointDataProvider
{
	internal class Assertions
	{
		public static void Assert(bool condition)
		{
			Verify(condition, "Assertion");
		}

		public static void Verify(bool condition, string message)
		{
		}
	}
}
