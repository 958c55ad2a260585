using System;
using System.Collections.Generic;
using System.Globalization;
using dcp210L;

namespace dcp210R {
	/// <summary>A value as the expression nodes hand it on.</summary>
	internal interface IExpressionValue {
		object TC();

		bool TP();

		int TS();
	}
}
