using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>The major and minor version of a cache database server.</summary>
	internal class ServerVersion {
		private readonly int major;
		private readonly int minor;

		public ServerVersion(int major, int minor) {
			this.major = major;
			this.minor = minor;
		}

		public int GetMajor() {
			return major;
		}

		public int GetMinor() {
			return minor;
		}
	}
}
