/*
 * Implements the one-argument ABS scalar function. Evaluate checks the argument count, parses the
 * text into a number and returns its absolute value as text, while GetDocumentation returns a
 * fixed descriptor of the signature.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

using EvdeFen.Sql;

namespace DevOpsConnector {
    internal class AbsFunction : ScalarFunction, IFunctionDocumentation {
        public string GetDocumentation() {
            return @"<rsb:info title='ABS ( numeric_expression )' desc='Returns the absolute (positive) value of the specified numeric expression.'><ns prefix=SqlMath        name=http://www.formatters.example/formatters/string /><input name='numeric_expression' desc='The expression of an indeterminate numeric data type except for the bit data type.' required='true' /><output desc='The absolute (positive) value of the specified numeric expression.' xs:type='double'/></rsb:info>";
        }

        /// <summary>
        /// The argument list has already been merged by ScalarFunction.Invoke. For example, "-2.5"
        /// parses to -2.5 and comes back as "2.5", formatted by Convert.ToString in the current
        /// culture.
        /// </summary>
        public override string Evaluate(string[] a) {
            if (a.Length != 1) {
                throw FunctionErrors.Create("ABS", "You must set one parameter.");
            }
            double[] dArr = new double[1];
            if (!NumberParser.TryParse(a[0], dArr)) {
                NumberParser.ReportInvalid("ABS", a[0]);
            }
            return System.Convert.ToString(System.Math.Abs(dArr[0]));
        }
    }
}
