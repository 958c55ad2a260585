using System;
using System.Data;
using System.Data.CData.Access;
using System.Data.Common;

namespace dcp210L {
	/// <summary>The internal factory's connection: an AccessConnection.</summary>
	internal sealed class InternalConnection : AccessConnection {
	}
}
