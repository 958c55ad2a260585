namespace cos210O
{
	/// <summary>
	/// The second half of ListColumnsOperation: the kind of table whose columns are listed.
	/// </summary>
	internal partial class ListColumnsOperation
	{
		private enum FR
		{
			Default,
			Navigation,
			Stages
		}
	}
}
