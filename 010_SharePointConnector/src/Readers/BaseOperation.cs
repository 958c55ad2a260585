using EvdeFen.Sql;
using RSSBus;

namespace SharePointConnector
{
	/// <summary>
	/// BaseOperation: compile-level declaration; members are added from its callers.
	/// </summary>
	internal abstract class BaseOperation
	{
		public abstract RSBOperation CreateOperation();

		public abstract RSBOperation CreateNullOperation();

		public abstract bool IsConnectionValid(IDataConnection connection);
	}
}
