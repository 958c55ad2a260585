using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The parts of a feed URL: R the service root (the URL without a trailing slash), L its
	/// scheme and host.
	/// </summary>
	internal static class UrlHelper {
		internal static string R(DataConnection connection, string url) {
			return url == null ? null : url.TrimEnd('/');
		}

		internal static string L(DataConnection connection, string url) {
			Uri uri;
			return Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri.GetLeftPart(UriPartial.Authority) : null;
		}
	}
}
