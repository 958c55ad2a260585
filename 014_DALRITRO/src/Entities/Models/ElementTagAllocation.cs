namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// Declares no members; instances carry no data.
    /// </summary>
    public class ElementTagAllocation
    {
    }
}
