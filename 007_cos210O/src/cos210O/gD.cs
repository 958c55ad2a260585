using System;

namespace cos210O {
	/// <summary>
	/// A message table: q gives the message in a language, or the message itself.
	/// </summary>
	internal interface gD {
		string q(string language, string message);
	}
}
