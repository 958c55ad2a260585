/*
 * Adds Access syntax to the SQL dialect. A double-quoted token read as a term becomes a string
 * literal. The DISTINCTROW keyword is accepted as a select option and written back out. Both read
 * methods peek with LookaheadToken2 and consume the token only on a match; otherwise they return
 * null and leave the token in place.
 */
using System;
using System.Globalization;
using EvdeFen.Sql;

namespace dcp210L
{
	internal sealed class AccessDialect : Dialect
	{
		public override SqlExpression ReadTerm(SqlTokenizer tokenizer)
		{
			SqlToken sqlToken = tokenizer.LookaheadToken2();
			// The opening quote is compared case-insensitively with a double quote, so
			// single-quoted or bracketed tokens fall through to null.
			bool isDoubleQuoted = sqlToken.WasQuoted && StringUtilities.EqualsIgnoreCase("\"", sqlToken.OpenQuote);
			SqlExpression result;
			if (isDoubleQuoted)
			{
				tokenizer.NextToken();
				result = new SqlValueExpression(SqlValueType.STRING, sqlToken.Value, CultureInfo.CurrentCulture);
			}
			else
			{
				result = null;
			}
			return result;
		}

		public override SqlExpression ReadOption(SqlTokenizer tokenizer)
		{
			SqlToken sqlToken = tokenizer.LookaheadToken2();
			bool isDistinctRow = sqlToken.Equals("DISTINCTROW");
			SqlExpression result;
			if (isDistinctRow)
			{
				tokenizer.NextToken();
				result = new SqlValueExpression(SqlValueType.STRING, "DISTINCTROW");
			}
			else
			{
				result = null;
			}
			return result;
		}

		public override string WriteOption(SqlExpression expr)
		{
			// Any value expression that evaluates to DISTINCTROW in any letter case is written
			// back in upper case; every other option yields null.
			bool isDistinctRow = expr is SqlValueExpression && StringUtilities.EqualsIgnoreCase("DISTINCTROW", expr.Evaluate().GetValueAsString(""));
			string result;
			if (isDistinctRow)
			{
				result = "DISTINCTROW";
			}
			else
			{
				result = null;
			}
			return result;
		}
	}
}
