using System;

namespace cos210O {
	/// <summary>
	/// A schema of the service metadata: its namespace (E), its entity sets (T) and its entity
	/// types by full name (des).
	/// </summary>
	internal class ServiceSchema {
		public string E;
		public gBj<EntitySetInfo> T = new gBj<EntitySetInfo>();
		public gcY<string, EntitySetInfo> des = new gcY<string, EntitySetInfo>();
	}
}
