using System;

namespace cos210O {
	/// <summary>
	/// A schema of the service metadata: its namespace (E), its entity sets (T) and its entity
	/// types by full name (des).
	/// </summary>
	internal class Rjo {
		public string E;
		public gBj<RgD> T = new gBj<RgD>();
		public gcY<string, RgD> des = new gcY<string, RgD>();
	}
}
