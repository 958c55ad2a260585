using System;
using System.Collections.Generic;
using System.Globalization;
using dcp210L;

namespace dcp210R {
	/// <summary>A row of values with its checksums.</summary>
	internal interface IValueRow : IEnumerable<IExpressionValue> {
		int Count { get; }

		IExpressionValue IO(int index);

		int LS();

		int rH();
	}
}
