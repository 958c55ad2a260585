namespace cos210O
{
	/// <summary>
	/// The second half of Uhc: the engine it forwards to.
	/// </summary>
	internal partial class Uhc
	{
		private Unm P;
	}
}
