using System;

namespace cos210O {
	/// <summary>
	/// An entity set (or type) of the service metadata: its name (H) and its entity type (P).
	/// </summary>
	internal class EntitySetInfo {
		public string H;
		public EntityTypeInfo P = new EntityTypeInfo();
	}
}
