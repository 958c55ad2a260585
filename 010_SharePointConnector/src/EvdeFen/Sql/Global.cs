namespace EvdeFen.Sql
{
	/// <summary>
	/// The name XmlColumnsOperation takes an alias to; nothing in it is called.
	/// </summary>
	internal static class Global
	{
	}
}
