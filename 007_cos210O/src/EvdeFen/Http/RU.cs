using System;

namespace EvdeFen.Http {
	/// <summary>
	/// The kinds of a value written into a body by JsonBodyBuilder, for the body format T (RB: JSON).
	/// </summary>
	internal static class RU<T> {
		/// <summary>A text value, written quoted.</summary>
		public const int p = 0;
		/// <summary>A number, written bare.</summary>
		public const int D = 1;
		/// <summary>A boolean, written as true or false.</summary>
		public const int y = 2;
	}
}
