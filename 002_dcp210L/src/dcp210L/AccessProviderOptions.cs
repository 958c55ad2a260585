using System;
using System.Globalization;
using EvdeFen.Sql;

namespace dcp210L {
	/// <summary>
	/// The Access provider's options (n is the one instance): the identifier quotes, the SQL
	/// dialect, transactions; an option it does not set reads as null.
	/// </summary>
	internal sealed class AccessProviderOptions {
		public static readonly AccessProviderOptions n = new AccessProviderOptions();

		private AccessProviderOptions() {
		}

		public object GetConfig(DbOptions option) {
			switch (option) {
				case DbOptions.IdentifierOpenQuote:
					return "[";
				case DbOptions.IdentifierCloseQuote:
					return "]";
				case DbOptions.NormalizationOptions:
					return new string[0];
				case DbOptions.SupportTransaction:
				case DbOptions.CaseSensitive:
					return "false";
				case DbOptions.Dialect:
					return new AccessDialect();
			}
			return null;
		}

		public string GetConfigAsString(DbOptions option) {
			return GetConfigAsString(option, null);
		}

		public string GetConfigAsString(DbOptions option, string defaultValue) {
			object value = GetConfig(option);
			return value == null ? defaultValue : Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
