/*
 * Reports this instance's index, the total instance count and whether it is primary.
 */
namespace DALRITRO.Framework
{
    public interface IReadRoleInstances
    {
        int GetRoleInstanceIndex();
        int GetInstancesCount();
        bool IsPrimaryInstance();
    }
}
