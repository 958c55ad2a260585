using System;
using System.Data.Common;

namespace dcp210L {
	/// <summary>
	/// Creates the provider's DbException, carrying its error code in ErrorCode.
	/// </summary>
	internal static class ExceptionFactory {
		/// <summary>The provider's DbException.</summary>
		private sealed class ProviderException : DbException {
			public ProviderException(int code, string message, Exception inner) : base(message, inner) {
				HResult = code;
			}
		}

		public static DbException CreateException(int code, string message, Exception inner) {
			return new ProviderException(code, message, inner);
		}
	}
}
