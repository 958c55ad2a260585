using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
    /// <summary>
    /// A function the server evaluates (CONVERTCURRENCY, TOLABEL, CALENDAR_*...): its name, the
    /// type it returns and how many arguments it takes.
    /// </summary>
    internal class BuiltinFunction : IFunction
    {
        /// <summary>
        /// The server evaluates these; the fields only describe the call for checking and planning.
        /// </summary>
        private readonly string name;
        private readonly int returnType;
        private readonly int minArgs;
        private readonly int maxArgs;
        private readonly bool aggregate;

        public BuiltinFunction(string name, int returnType, int minArgs, int maxArgs, bool aggregate)
        {
            this.name = name;
            this.returnType = returnType;
            this.minArgs = minArgs;
            this.maxArgs = maxArgs;
            this.aggregate = aggregate;
        }

        /// <summary>
        /// Never evaluated locally: any attempt throws, so the call must stay in the query sent to
        /// the server.
        /// </summary>
        public object Evaluate(FunctionEvaluationContext ctx, object[] parameters)
        {
            throw new ApiException("FunctionException", "The function " + name + " is evaluated by the server only.");
        }

        /// <summary>
        /// Returns null: there is nothing to prepare on this side.
        /// </summary>
        public IFunctionArg Prepare(IFunctionArg[] args) { return null; }

        public string GetName() { return name; }

        public int GetReturnDataType() { return returnType; }

        public int GetMaxArgs() { return maxArgs; }

        public int GetMinArgs() { return minArgs; }

        public bool IsServerSideFunction() { return true; }

        public bool IsAggregateFunction() { return aggregate; }

        /// <summary>
        /// Never pre-evaluated, since Evaluate always throws.
        /// </summary>
        public bool IsPreEvaluatable() { return false; }
    }
}
