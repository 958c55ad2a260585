using System;

namespace dcp210L {
	/// <summary>
	/// A saved cursor position: the index of the last row read.
	/// </summary>
	internal sealed class SOZ {
		internal readonly int position;

		internal SOZ(int position) {
			this.position = position;
		}
	}
}
