using System;

namespace cos210O {
	/// <summary>A low-level component adapter.</summary>
	internal interface UnV {
	}
}
