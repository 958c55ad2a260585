using System.Data.Common;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// Every member returns false, null or 0 unless a subclass overrides it.
	/// </summary>
	internal class DriverLoader {
		public virtual bool SupportsSchemas() {
			return default(bool);
		}

		public virtual bool SupportsRebuild() {
			return default(bool);
		}

		public virtual string GetQuotedName(string first, string second) {
			return default(string);
		}

		/// <summary>
		/// Returns null here, so callers get no provider info from the base class.
		/// </summary>
		protected internal virtual DriverLoader CreateProviderInfo() {
			return default(DriverLoader);
		}

		public virtual string GetProviderName() {
			return default(string);
		}

		public virtual Dialect GetDialect() {
			return default(Dialect);
		}

		public virtual RebuildOptions GetRebuildOptions() {
			return default(RebuildOptions);
		}

		public virtual string GetCatalogPrefix() {
			return default(string);
		}

		public virtual string GetSchemaPrefix() {
			return default(string);
		}

		public virtual string GetQuotePrefix() {
			return default(string);
		}

		public virtual string GetTableSuffix() {
			return default(string);
		}

		public virtual string GetRemarksText() {
			return default(string);
		}

		/// <summary>
		/// 0 here, so the base class declares no identifier length.
		/// </summary>
		protected internal virtual int GetMaxIdentifierLength() {
			return default(int);
		}

		public virtual string GetSequenceName() {
			return default(string);
		}

		public virtual string GetAutoIncrementClause() {
			return default(string);
		}

		public virtual string GetDefaultValueClause() {
			return default(string);
		}

		public virtual string FormatDataTypeName(bool flag, int size) {
			return default(string);
		}

		public virtual bool SupportsCatalogs() {
			return default(bool);
		}
	}
}
