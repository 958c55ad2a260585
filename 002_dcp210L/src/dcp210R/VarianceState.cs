using System;
using System.Collections.Generic;
using System.Globalization;
using dcp210L;

namespace dcp210R {
	/// <summary>The running state of a variance: the sum of squares (the value) and the mean.</summary>
	internal class VarianceState : SSL {
		IExpressionValue mean = new TypedValueWrapper(0m);

		public VarianceState(object value) : base(value) {
		}

		public IExpressionValue c() {
			return mean;
		}

		public void d(IExpressionValue value) {
			mean = value;
		}
	}
}
