/*
 * Declares no members, and its private constructor blocks outside instantiation.
 */
namespace SharePointConnector
{
    internal class ProviderConstants
    {
        private ProviderConstants() { }
    }
}
