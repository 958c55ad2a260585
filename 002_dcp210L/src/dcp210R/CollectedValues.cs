using System;
using System.Collections.Generic;
using System.Globalization;
using dcp210L;

namespace dcp210R {
	/// <summary>The values an aggregate collects, tagged with their result type.</summary>
	internal class CollectedValues : SSL {
		int resultType;

		public CollectedValues() : base(null) {
		}

		public void U(int type) {
			resultType = type;
		}
	}
}
