// Names the files use for classes that stand elsewhere under another name.
global using DevOpsConnector;
global using DefinitionRegistrar = SharePointDataProvider.RequestContext;
global using ResultWrapper = SharePointDataProvider.ConnectionParameters;
global using ExceptionHelper = SharePointDataProvider.StringHelper;
global using DataAccessException = EvdeFen.Sql.DataAccessException;
// 010's protocol clients, under the names 012's files give them.
global using uEE = SharePointConnector.SessionProxy;
global using uEi = SharePointConnector.ConnectionProxy;
global using uEh = SharePointConnector.StreamProxy;
global using uEm = SharePointConnector.ChannelProxy;
global using uEc = SharePointConnector.ConnectionWrapper;
global using uEr = SharePointConnector.DocumentClient;
