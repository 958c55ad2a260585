/*
 * A stateless class whose only member is an empty parameterless constructor.
 */
namespace HubSpotProvider
{
    using System.Runtime.Versioning;
    using System.Security;
    using System.Security.Permissions;
    using Microsoft.Win32;

    internal class ProviderFactoryAuxiliary
    {
        public ProviderFactoryAuxiliary() { }
    }
}
