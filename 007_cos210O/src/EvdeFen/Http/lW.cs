using System;
using cos210O;

namespace EvdeFen.Http {
	/// <summary>
	/// Receives each item an operation called through jBV.Bj pushes.
	/// </summary>
	internal interface lW {
		void eF(jxh item);
	}
}
