using System;

namespace cos210O {
	/// <summary>
	/// A property of the service metadata as a column: its name (f), its name in the service (L),
	/// its EDM type (E), its type and table (Y, A), the service namespace (V), key (R), nullable
	/// (H), read-only (S), size (O), description (o) and extra values (W).
	/// </summary>
	internal class MetadataColumn {
		public string f;
		public string L;
		public string E;
		public string A;
		public string Y;
		public string V;
		public string o;
		public string J;
		public string U;
		public bool R;
		public bool H = true;
		public bool S;
		public bool m;
		public int O;
		public gcY<string, string> W;
	}
}
