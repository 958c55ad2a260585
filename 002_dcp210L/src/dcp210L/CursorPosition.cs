using System;

namespace dcp210L {
	/// <summary>
	/// A saved cursor position: the index of the last row read.
	/// </summary>
	internal sealed class CursorPosition {
		internal readonly int position;

		internal CursorPosition(int position) {
			this.position = position;
		}
	}
}
