using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace ConnectorMetadata
{
    /// <summary>The codes of formula parse errors.</summary>
    internal static class ParseErrorCode
    {
        /// <summary>
        /// Codes start at 1 and are fixed numbers; new codes go at the end so the existing numbers
        /// keep their meaning.
        /// </summary>
        public const int UnrecognizedFormula = 1;
        public const int UnexpectedOperator = 2;
        public const int UnexpectedOperand = 3;
        public const int UnexpectedClosingParenthesis = 4;
        public const int MissingFunctionName = 5;
        public const int TooManyArguments = 6;
        public const int MissingArguments = 7;
        public const int UnexpectedComma = 8;
        public const int InvalidArrayConstant = 9;
        public const int InconsistentArrayRows = 10;
    }
}
