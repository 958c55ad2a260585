using System;

namespace dcp210L {
	/// <summary>
	/// A schema definition as the data connection reads it: the schemas to list, and the schema of
	/// a table.
	/// </summary>
	internal interface kO {
		RtR<string> If();

		string uv(string name);
	}
}
