using System;

namespace System.Data.CData.MicrosoftProject {
	/// <summary>
	/// The kind of a MicrosoftProjectException; the code gives the kind as a number.
	/// </summary>
	public enum ExceptionKind {
		OtherError = 0
	}
}
