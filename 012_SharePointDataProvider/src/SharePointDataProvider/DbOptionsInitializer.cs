using EvdeFen.Sql;

namespace SharePointDataProvider
{
	// REST metadata.
	internal class DbOptionsInitializer : OptionsInitializerBase
	{
		public override void Initialize()
		{
			// General Options.
			DbOptionBuilder options = new DbOptionBuilder();
			SharePointProviderRegistry.ConfigureOptions(options);

			// Capabilities.
			options.
				Config(
					DbOptions.NotSupportedDataSourceActions,
					@"Tables",
					@"Views",
					@"Columns",
					@"Procedures",
					@"SPParameters"
				);
			
			// Other public options.
			options.Config(DbOptions.QueryEvaluation, typeof(FormulaColumnFilter));

			// Our schema has embedded OAuth, notify the driver of some of these options.
			options.Config(DbOptions.UseOAuth, @"*");
			options.Config(DbOptions.HasEmbeddedOAuthToken, true);

			options.Config(DbOptions.SupportedSourceFunctions, @"SUBSTRINGOF");
			options.Config(DbOptions.AggregateSourceFunctions, @"SUBSTRINGOF");
				
			options.Config(DbOptions.SourceResolvesFunctions, @"WithoutPrecedence");

			// Schema handling.
			this.u("rest", options);
		}
		
		protected internal override string GetDefaultSchema()
		{
			string schema = StringHelper.TrimOrEmpty(this.GetDataConnection().GetConnectionProperty("schema"));
			return schema;
		}
	}
}
