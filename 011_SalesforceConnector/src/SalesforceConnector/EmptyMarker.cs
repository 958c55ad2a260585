/*
 * Declares a class with no members, fields or behavior of its own.
 */
namespace SalesforceConnector
{
	internal class EmptyMarker
	{
	}
}
