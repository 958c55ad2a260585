using System;

namespace cos210O {
	/// <summary>Errors of the SQL translation: the category is the code, the message is formatted with its arguments.</summary>
	internal static class Rjh {
		public static Exception T(string category, string format, object[] args) {
			return new Uz(category, Dx.H(format, args));
		}
	}
}
