namespace SharePointConnector
{
	/// <summary>
	/// The row the JSON reader is filling (JsonItemParser.akf). I opens a row at an element path,
	/// F tells whether one is open, w is its path. Values are kept by position (l) with a name to
	/// position index (a), ready for a vector item; a name seen twice in a row holds a nested list.
	/// Names are the value's path below the row, its segments joined by the path delimiter.
	/// </summary>
	internal class JsonRowCollector
	{
		private string rowPath;
		private bool open;
		private HeaderMap index = new HeaderMap();
		private ItemList values = new ItemList();
		private readonly StringMap<string, string> paths = new StringMap<string, string>();
		internal char Delimiter = '.';

		public void I(string path)
		{
			rowPath = path;
			open = true;
			K();
		}

		public bool F()
		{
			return open;
		}

		public string w()
		{
			return rowPath ?? "";
		}

		/// <summary>Starts the open row's values afresh.</summary>
		public void K()
		{
			index = new HeaderMap();
			values = new ItemList();
		}

		/// <summary>Adds a value under the name its path gives below the row.</summary>
		public void D(string path, string value)
		{
			R(path, NameOf(path), value);
		}

		/// <summary>Adds a value under an explicit name.</summary>
		public void R(string path, string name, string value)
		{
			if (!paths.ContainsKey(name))
			{
				paths.Wu(name, path);
			}
			object position = index.w(name);
			if (position == null)
			{
				index.D(name, values.Count);
				values.Add(value);
				return;
			}
			int at = (int)position;
			ItemList list = values[at] as ItemList;
			if (list == null)
			{
				list = new ItemList();
				list.Add(values[at]);
				values[at] = list;
			}
			list.Add(value);
		}

		/// <summary>Adds a value under the column prefix followed by the name its path gives.</summary>
		public void i(string path, string prefix, object unused, string value)
		{
			R(path, (prefix ?? "") + NameOf(path), value);
		}

		public HeaderMap a()
		{
			return index;
		}

		public ItemList l()
		{
			return values;
		}

		/// <summary>The path of each name given so far, over all rows.</summary>
		internal StringMap<string, string> Paths()
		{
			return paths;
		}

		internal void Close()
		{
			open = false;
		}

		private string NameOf(string path)
		{
			string row = w();
			string rest = path.Length > row.Length && path.StartsWith(row) ? path.Substring(row.Length).TrimStart('/') : path.Substring(path.LastIndexOf('/') + 1);
			if (rest.Length == 0)
			{
				rest = path.Substring(path.LastIndexOf('/') + 1);
			}
			return rest.Replace('/', Delimiter);
		}
	}
}
