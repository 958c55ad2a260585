namespace cos210O
{
	/// <summary>
	/// The second half of RRq: the kind of table whose columns are listed.
	/// </summary>
	internal partial class RRq
	{
		private enum FR
		{
			Default,
			Navigation,
			Stages
		}
	}
}
