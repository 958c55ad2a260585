using System;
using EvdeFen.Sql;

namespace SharePointDataProvider
{
    /// <summary>
    /// SUBSTRINGOF(part, text): whether text holds part (the source's own function, which the
    /// client also evaluates).
    /// </summary>
    internal class SubstringOfDefinition : IFunction
    {
        private readonly string name;
        private readonly int returnType;
        private readonly int maxArgs;
        private readonly int minArgs;
        private readonly bool aggregate;

        public SubstringOfDefinition(string name, int returnType, int maxArgs, int minArgs, bool aggregate)
        {
            this.name = name;
            this.returnType = returnType;
            this.maxArgs = maxArgs;
            this.minArgs = minArgs;
            this.aggregate = aggregate;
        }

        public object Evaluate(FunctionEvaluationContext ctx, object[] parameters)
        {
            if (parameters == null || parameters.Length < 2 || parameters[0] == null || parameters[1] == null)
            {
                return null;
            }
            return Convert.ToString(parameters[1]).IndexOf(Convert.ToString(parameters[0]), StringComparison.Ordinal) >= 0;
        }

        public IFunctionArg Prepare(IFunctionArg[] args)
        {
            return null;
        }

        public string GetName() { return name; }
        public int GetReturnDataType() { return returnType; }
        public int GetMaxArgs() { return maxArgs; }
        public int GetMinArgs() { return minArgs; }
        public bool IsServerSideFunction() { return true; }
        public bool IsAggregateFunction() { return aggregate; }
        public bool IsPreEvaluatable() { return false; }
    }
}
