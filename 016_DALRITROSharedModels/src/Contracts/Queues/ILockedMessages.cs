/*
 * Contract that tracks locked sharding IDs and hands out an object for thread locking.
 */
namespace DALRITRO.SharedModels.Contracts.Queues
{
    public interface ILockedMessages
    {
        bool IsLocked(string shardingID);

        void Lock(string shardingID);

        void Unlock(string shardingID);

        object GetThreadLock();
    }
}
