using System.Collections.Generic;

namespace RSSBus
{
	/// <summary>
	/// A cursor over rows a call has begun and a later call drains (the saved state of a paged read).
	/// </summary>
	public class RSBIterator
	{
		private readonly List<RSBItem> items;

		private int position;

		public RSBIterator()
			: this(new List<RSBItem>())
		{
		}

		public RSBIterator(IEnumerable<RSBItem> items)
		{
			this.items = new List<RSBItem>(items);
		}

		public bool HasNext()
		{
			return position < items.Count;
		}

		public RSBItem Next()
		{
			return items[position++];
		}

		/// <summary>Ends the cursor: no row is left to read.</summary>
		public void End()
		{
			position = items.Count;
		}
	}
}
