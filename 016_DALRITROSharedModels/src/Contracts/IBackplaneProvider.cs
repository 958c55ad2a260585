/*
 * Contract for setting up a SignalR backplane from read configuration and a dependency resolver.
 */
using Microsoft.AspNet.SignalR;
using DALRITRO.Framework;

namespace DALRITRO.SharedModels.Contracts
{
    public interface IBackplaneProvider
    {
        void SetupBackplane(IReadConfig config, IDependencyResolver dependencyResolver);
    }
}
