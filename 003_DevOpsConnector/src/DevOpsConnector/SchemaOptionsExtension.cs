using System;
using System.Collections.Generic;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// The provider options extension: Initialize registers an option set per schema (y), and
	/// GetConfig answers an option from the set of the connection's schema (GetDefaultSchema)
	/// where that set configures it, else from the shared options.
	/// </summary>
	internal class SchemaOptionsExtension : IProviderOptionsExtension, ISupportConnection {
		private IDataConnection connection;
		private readonly Dictionary<string, DbOptionBuilder> schemas = new Dictionary<string, DbOptionBuilder>(StringComparer.OrdinalIgnoreCase);

		public virtual void Initialize() {
		}

		protected internal virtual string GetDefaultSchema() {
			return default(string);
		}

		public IDataConnection GetConnection() {
			return connection;
		}

		public void SetConnection(IDataConnection connection) {
			this.connection = connection;
		}

		public IDataConnection GetDataConnection() {
			return connection;
		}

		/// <summary>
		/// Registers the option set of a schema.
		/// </summary>
		protected internal void y(string schema, DbOptionBuilder builder) {
			schemas[schema] = builder;
		}

		public object GetConfig(DbOptions option) {
			string schema = GetDefaultSchema();
			DbOptionBuilder builder;
			if (schema != null && schemas.TryGetValue(schema, out builder) && builder.HasConfig(option)) {
				return builder.GetConfigAsObject(option);
			}
			return AzureDevOpsSettings.sharedOptions.GetConfigAsObject(option);
		}
	}
}
