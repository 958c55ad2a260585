using System;

namespace cos210O {
	/// <summary>
	/// The service metadata: its schemas (I).
	/// </summary>
	internal class ServiceMetadata {
		public gBj<ServiceSchema> I = new gBj<ServiceSchema>();
	}
}
