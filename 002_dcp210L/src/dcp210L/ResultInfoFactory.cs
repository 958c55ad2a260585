using System;

namespace dcp210L {
	/// <summary>
	/// Makes result information records.
	/// </summary>
	internal static class ResultInfoFactory {
		public static SEL F() {
			return new SEL();
		}
	}
}
