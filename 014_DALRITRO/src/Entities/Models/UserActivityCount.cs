/*
 * Pairs a User with an integer Count.
 */
namespace DALRITRO.Entities.Models
{
    public class UserActivityCount
    {
        public User User { get; set; }
        public int Count { get; set; }
    }
}
