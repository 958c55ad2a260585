using System;

namespace EvdeFenDesign {
	/// <summary>
	/// Base of the design-time wizard table (WizardData.GetWizards).
	/// </summary>
	internal class BaseWizardData {
	}
}
