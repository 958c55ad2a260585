/*
 * Builds an id from a new GUID's 32-bit hash code written as lowercase hex, one to eight digits
 * long.
 */
using System;

namespace DevOpsConnector
{
	class UniqueIdGenerator
	{
		public static string NewId()
		{
			String x = Guid.NewGuid().GetHashCode().ToString("x");

			return x;
		}
	}
}
