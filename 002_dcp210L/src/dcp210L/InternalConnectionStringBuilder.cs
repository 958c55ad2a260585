using System;
using System.Data;
using System.Data.CData.Access;
using System.Data.Common;

namespace dcp210L {
	/// <summary>The internal factory's connection-string builder: an AccessConnectionStringBuilder.</summary>
	internal sealed class InternalConnectionStringBuilder : AccessConnectionStringBuilder {
	}
}
