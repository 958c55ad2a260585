namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// ID is a string here, unlike the Guid IDs of the other models.
    /// </summary>
    public class Directory
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
