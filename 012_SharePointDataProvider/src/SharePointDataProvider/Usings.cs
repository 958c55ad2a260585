// Names the files use for classes that stand elsewhere under another name.
global using DevOpsConnector;
global using DefinitionRegistrar = SharePointDataProvider.RequestContext;
global using ResultWrapper = SharePointDataProvider.ConnectionParameters;
global using ExceptionHelper = SharePointDataProvider.StringHelper;
global using DataAccessException = EvdeFen.Sql.DataAccessException;
