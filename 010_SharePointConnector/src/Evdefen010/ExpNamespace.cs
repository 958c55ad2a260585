namespace EvdeFen.Sql.Exp
{
	/// <summary>
	/// The expression namespace XmlSelectOperation opens; it calls nothing in it.
	/// </summary>
	internal static class ExpNamespace
	{
	}
}
