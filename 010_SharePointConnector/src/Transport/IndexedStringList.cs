using System.Collections.Generic;

namespace SharePointConnector
{
	/// <summary>
	/// A list of strings by position (the names, values and labels of an ItemRowSet): h the count,
	/// l sets the count, NC sets a value, w reads one.
	/// </summary>
	internal class IndexedStringList
	{
		private readonly List<string> values = new List<string>();

		public int h()
		{
			return values.Count;
		}

		public void l(int arg0)
		{
			while (values.Count < arg0)
			{
				values.Add(null);
			}
			if (values.Count > arg0)
			{
				values.RemoveRange(arg0, values.Count - arg0);
			}
		}

		public void NC(int arg0, string arg1)
		{
			values[arg0] = arg1;
		}

		public string w(int arg0)
		{
			return values[arg0];
		}
	}
}
