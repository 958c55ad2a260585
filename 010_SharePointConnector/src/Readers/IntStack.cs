namespace SharePointConnector
{
	/// <summary>
	/// A stack of ints (saved lengths): n pushes, a pops, v is the count.
	/// </summary>
	internal class IntStack
	{
		private readonly System.Collections.Generic.List<int> items;

		public IntStack(int arg0)
		{
			items = new System.Collections.Generic.List<int>(arg0);
		}

		/// <summary>Pops the top value.</summary>
		public int a()
		{
			int top = items[items.Count - 1];
			items.RemoveAt(items.Count - 1);
			return top;
		}

		/// <summary>Pushes a value.</summary>
		public void n(int arg0)
		{
			items.Add(arg0);
		}

		/// <summary>The count.</summary>
		public int v()
		{
			return items.Count;
		}
	}
}
