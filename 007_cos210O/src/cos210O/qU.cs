using System;

namespace cos210O {
	/// <summary>A connection property of the catalogue: its name (Q).</summary>
	internal class qU {
		public string Q;
	}
}
