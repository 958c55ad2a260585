namespace DALRITRO.API.ComInterop.Models
{
    /// <summary>
    /// Where an item comes from: the roadmap itself (Local) or a tenant- or system-level source
    /// (Inherited, read-only through the API).
    /// </summary>
    public enum OriginType
    {
        Local,
        Inherited
    }
}
