using System;
using System.Data;
using System.Data.CData.Access;
using System.Data.Common;

namespace dcp210L {
	/// <summary>The internal factory's parameter: an AccessParameter.</summary>
	internal sealed class InternalParameter : AccessParameter {
	}
}
