using System;
using System.Data;
using System.Data.CData.Access;
using System.Data.Common;

namespace dcp210L {
	/// <summary>The internal factory's data adapter: an AccessDataAdapter.</summary>
	internal sealed class InternalDataAdapter : AccessDataAdapter {
	}
}
