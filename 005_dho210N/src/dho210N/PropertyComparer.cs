/*
 * Orders CustomProperty objects by Name, comparing ordinally and ignoring case, to sort custom
 * columns.
 */
using System;
using System.Collections;

namespace dho210N
{
	internal sealed class PropertyComparer : IComparer
	{
		public int Compare(Object first, Object second)
		{
			return string.Compare(((dho210N.CustomProperty)first).Name, ((dho210N.CustomProperty)second).Name, StringComparison.OrdinalIgnoreCase);
		}
	}
}
