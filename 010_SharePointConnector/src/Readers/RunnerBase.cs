namespace SharePointConnector
{
	/// <summary>
	/// RunnerBase: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class RunnerBase
	{
		/// <summary>
		/// Null unless an override supplies a value, so callers must handle null.
		/// </summary>
		protected internal virtual string ApplyArguments(ArgumentMap argument) { return null; }

		public virtual void ApplyThreadFlag(bool value) { }

		public virtual void SetGuiAvailable(bool value) { }

		/// <summary>
		/// Always false unless overridden. SetGuiAvailable here stores nothing, so calling it does
		/// not change this result.
		/// </summary>
		public virtual bool GetGuiAvailable() { return false; }
		/// <summary>
		/// The argument is not kept.
		/// </summary>
		public RunnerBase(object arg0)
		{
		}

		public void e(SharePointConnector.ExceptionFormatter arg0)
		{
			throw new System.NotImplementedException("RunnerBase.e");
		}
		public object i;

		public bool m;

		public void s()
		{
			throw new System.NotImplementedException("RunnerBase.s");
		}
	}
}
