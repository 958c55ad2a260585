using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	internal class MetadataLoader {
		internal dynamic A(params object[] args) { throw new NotImplementedException("MetadataLoader.A"); }
		internal dynamic I(params object[] args) { throw new NotImplementedException("MetadataLoader.I"); }
		internal dynamic L(params object[] args) { throw new NotImplementedException("MetadataLoader.L"); }
		internal dynamic Q(params object[] args) { throw new NotImplementedException("MetadataLoader.Q"); }
		internal dynamic R(params object[] args) { throw new NotImplementedException("MetadataLoader.R"); }
		internal dynamic S(params object[] args) { throw new NotImplementedException("MetadataLoader.S"); }
		internal dynamic y { get; set; }
		internal MetadataLoader(params object[] args) { }
		internal dynamic X(int a0) { throw new NotImplementedException("MetadataLoader.X"); }
		internal dynamic c(CacheKind a0, string a1, string a2, string a3) { throw new NotImplementedException("MetadataLoader.c"); }
	}
}
