using System;

namespace EvdeFen.Http {
	/// <summary>
	/// Receives the response body of a HttpRequestClient request in chunks; kind 1 is body data.
	/// </summary>
	internal interface IResponseBodyReceiver {
		void g(int kind, long position, int count, byte[] data);
	}
}
