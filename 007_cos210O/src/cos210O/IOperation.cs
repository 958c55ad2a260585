using System;

namespace cos210O {
	/// <summary>
	/// An operation the engine runs: lj reads its input from the context and pushes its output
	/// items; eI names the script it stands for, empty for the built-in ones.
	/// </summary>
	internal interface IOperation {
		void lj(OperationContext context);

		string eI();
	}
}
