namespace EvdeFen.Sql
{
    /// <summary>
    /// Base of the actions an ALTER statement carries.
    /// </summary>
    public abstract class AlterAction
    {
    }
}
