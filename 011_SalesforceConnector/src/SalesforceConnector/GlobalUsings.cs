// The shared collections (ItemList<T>, ItemEnumerator<T>, CacheDictionary<K,V>) live in namespace DevOpsConnector.
global using DevOpsConnector;
// 010's licence context (linked from 010_SharePointConnector/src/RuntimeLicenseContext.cs), one copy.
global using RuntimeLicenseContext = SharePointConnector.RuntimeLicenseContext;
