// The shared collections (ItemList<T>, ItemEnumerator<T>, CacheDictionary<K,V>) live in namespace DevOpsConnector.
global using DevOpsConnector;
// The licence context 010 and 011 share (EvdeFen/Licensing/RuntimeLicenseContext.cs, first written in 010), one copy.
global using RuntimeLicenseContext = SharePointConnector.RuntimeLicenseContext;
