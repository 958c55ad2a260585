using System;
using System.Data.Common;

namespace dcp210L {
	/// <summary>
	/// Makes the provider's DbExceptions: from a code and message, from a code alone, or by
	/// wrapping another error (a DbException is returned as it is).
	/// </summary>
	internal static class DbExceptionFactory {
		public static Exception t(int code, string message, Exception inner) {
			return ExceptionFactory.CreateException(code, message, inner);
		}

		public static Exception w(int code, string message) {
			return ExceptionFactory.CreateException(code, message, null);
		}

		public static Exception t(Exception inner) {
			if (inner is DbException) {
				return inner;
			}
			return ExceptionFactory.CreateException(500, inner.Message, inner);
		}

		/// <summary>The error of a code without further text: the code is the message key.</summary>
		public static Exception Q(int code) {
			return ExceptionFactory.CreateException(code, CH.c(code.ToString(), new object[0]), null);
		}
	}
}
