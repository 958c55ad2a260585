using System;
using System.ComponentModel;
using System.Reflection;

namespace dcp210L {
	/// <summary>
	/// The licence context AccessConnection validates under at run time: saved keys are read from
	/// the application's compiled licences by ProviderLicenseContext.
	/// </summary>
	internal sealed class LbM : LicenseContext {
		private readonly ProviderLicenseContext saved = new ProviderLicenseContext();

		public override string GetSavedLicenseKey(Type type, Assembly resourceAssembly) {
			return saved.GetSavedLicenseKey(type, resourceAssembly);
		}
	}
}
