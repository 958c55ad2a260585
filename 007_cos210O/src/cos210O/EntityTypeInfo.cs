using System;

namespace cos210O {
	/// <summary>
	/// An entity type of the service metadata: its base type (C), its properties by name (P) and
	/// its key property names (u).
	/// </summary>
	internal class EntityTypeInfo {
		public string C;
		public gcY<string, MetadataColumn> P = new gcY<string, MetadataColumn>();
		public gBj<string> u = new gBj<string>();
	}
}
