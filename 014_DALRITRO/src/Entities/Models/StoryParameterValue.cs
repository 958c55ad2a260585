namespace DALRITRO.Entities.Models
{
    /// <summary>
    /// Declares no members, so instances differ only by identity.
    /// </summary>
    public class StoryParameterValue
    {
    }
}
