using System;

namespace EvdeFen.Http {
	/// <summary>
	/// Receives the response headers of a HttpRequestClient request, one call per header.
	/// </summary>
	internal interface IResponseHeaderReceiver {
		void t(string headerName, string headerValue);
	}
}
