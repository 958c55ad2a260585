namespace DALRITRO.Entities.Models
{
    /// <summary>A user's role in one directory.</summary>
    public class UserDirectoryRole
    {
        public Directory Directory { get; set; }
        public DirectoryRole Role { get; set; }
    }
}
