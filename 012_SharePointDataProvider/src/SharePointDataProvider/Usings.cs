// Names the files use for classes that stand elsewhere under another name.
global using DevOpsConnector;
global using DefinitionRegistrar = SharePointDataProvider.RequestContext;
global using ResultWrapper = SharePointDataProvider.ConnectionParameters;
global using ExceptionHelper = SharePointDataProvider.StringHelper;
global using DataAccessException = EvdeFen.Sql.DataAccessException;
// 010's protocol clients.
global using SessionProxy = SharePointConnector.SessionProxy;
global using ConnectionProxy = SharePointConnector.ConnectionProxy;
global using StreamProxy = SharePointConnector.StreamProxy;
global using ChannelProxy = SharePointConnector.ChannelProxy;
global using ConnectionWrapper = SharePointConnector.ConnectionWrapper;
global using DocumentClient = SharePointConnector.DocumentClient;
