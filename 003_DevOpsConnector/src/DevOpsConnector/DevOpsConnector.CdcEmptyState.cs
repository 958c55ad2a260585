/*
 * Declares an empty type that has no fields and only a default constructor.
 */
namespace DevOpsConnector
{
	internal class CdcEmptyState
	{
		public CdcEmptyState()
		{
		}
	}
}
