using System;

namespace cos210O {
	/// <summary>
	/// The settings groups of a low-level component (its firewall, proxy and certificate
	/// settings), as the adapters Uhc and Uhz set them: each method takes one setting's value.
	/// </summary>
	internal class ComponentEntries {
		public void Q(object value) { }
		public void NJ(object value) { }
		public void p(object value) { }
		public void r(object value) { }
		public void X(object value) { }
		public void D(object value) { }
		public void K(object value) { }
		public void y(object value) { }
		public void c(object value) { }
		public string Hu() { return null; }
	}
}
