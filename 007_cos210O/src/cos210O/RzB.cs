using System;

namespace cos210O {
	/// <summary>A low-level component that takes a setting by name.</summary>
	internal interface RzB {
		void G(string value);
	}
}
