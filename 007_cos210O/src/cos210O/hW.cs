using System;

namespace cos210O {
	/// <summary>Receives the log lines of the data connection.</summary>
	internal delegate void hW(object sender, string message);
}
