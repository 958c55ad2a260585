// The part names each operation-runtime type twice: the commands in Excel.*.cs use ICommand,
// CommandContext and ResultRecord, the file commands use ActionBase, IRequestContext and
// ConnectionProperties. They are one type each; these aliases join the two names.
global using ICommand = ConnectorMetadata.ActionBase;
global using CommandContext = ConnectorMetadata.IRequestContext;
global using ResultRecord = ConnectorMetadata.ConnectionProperties;
