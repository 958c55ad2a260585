namespace DevOpsConnector {
	/// <summary>
	/// The bits of a connection's capability mask (the ProviderPermissions setting): one bit per
	/// feature a tracking statement needs, and H, the mask a connection starts from, with every
	/// bit set.
	/// </summary>
	internal static class ProviderFeature {
		public const uint Insert = 0x1;
		public const uint Update = 0x2;
		public const uint C = 0x4;
		public const uint O = 0x8;
		public const uint B = 0x10;
		public const uint X = 0x20;
		public const uint i = 0x40;
		public const uint q = 0x80;
		public const uint H = uint.MaxValue;
	}
}
