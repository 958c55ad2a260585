namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// Holds names only; Username is the one field that can identify a user.
    /// </summary>
    public class UserLite
    {
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
