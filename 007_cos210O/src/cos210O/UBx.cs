using System;
using System.ComponentModel;

namespace cos210O {
	/// <summary>
	/// The licence context the connection validates under at run time: it holds no saved key.
	/// </summary>
	internal class UBx : LicenseContext {
		public override LicenseUsageMode UsageMode {
			get { return LicenseUsageMode.Runtime; }
		}

		public override string GetSavedLicenseKey(Type type, System.Reflection.Assembly resourceAssembly) {
			return null;
		}
	}
}
