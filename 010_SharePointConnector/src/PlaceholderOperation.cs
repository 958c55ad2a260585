/*
 * Declares an internal class with no members.
 */
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal class PlaceholderOperation
	{
	}
}
