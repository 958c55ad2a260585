// Stand-in for Microsoft.AspNet.SignalR.IDependencyResolver (package Microsoft.AspNet.SignalR.Core, not served here).
// 016's IBackplaneProvider.SetupBackplane takes one; nothing in the repository calls a member of it.
namespace Microsoft.AspNet.SignalR
{
    public interface IDependencyResolver
    {
    }
}
