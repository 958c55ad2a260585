using System;

namespace dcp210L {
	/// <summary>
	/// One key (l) and value (n) pair of a connection string.
	/// </summary>
	internal class Au {
		public string l;
		public string n;
	}
}
