/*
 * Licence check outcomes; zero, None, is what an unset value holds.
 */
namespace DALRITRO.SharedModels.Models
{
    public enum LicenceStatus
    {
        None = 0,
        OK = 1,
        InvalidKey = 2,
        OverAllocated = 3,
        Expired = 4
    }
}
