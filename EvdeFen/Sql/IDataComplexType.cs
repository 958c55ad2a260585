namespace EvdeFen.Sql
{
    /// <summary>
    /// The structure of a column whose values are composite (objects or arrays of the source).
    /// </summary>
    public interface IDataComplexType
    {
    }
}
