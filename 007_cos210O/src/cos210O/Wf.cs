using System;

namespace cos210O {
	/// <summary>
	/// One key (q) and value (v) pair of a connection string.
	/// </summary>
	internal class Wf {
		public string q;
		public string v;
	}
}
