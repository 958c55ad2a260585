/*
 * Turns a formula string into an expression tree, keeps lists of listeners per reference key, and
 * builds RTF text from indexed run properties. FormulaParser reads tokens from a FormulaTokenizer
 * and runs an operator-precedence loop over two stacks, operands and operators. A bit-flag state
 * field records what kind of token came last, so misplaced tokens go to ParserHelpers.ReportError.
 * Cell references and ranges go through ParseRange, which picks the A1 or R1C1 reader from the
 * shared ParseContext and falls back to its defined names. ListenerRegistry maps
 * ParseContext.ReferenceKey values to listener lists without duplicates and can collect the keys
 * whose listeners answer true for a cell. RichTextBuilder reads keys such as t_0, rFont_0 and
 * color_rgb_0 from its property map, feeds each run to a RichTextWriter and caches the RTF it
 * returns.
 */
using System;

namespace ConnectorMetadata
{
    /// <summary>
    /// Each ParseFormula call replaces the tokenizer, both stacks and the state, so one instance
    /// must not parse two formulas at the same time. The ParseContext and the message sink persist
    /// across calls.
    /// </summary>
    internal class FormulaParser
    {
        /// <summary>
        /// Stack of finished Expression objects. ReduceOperators and closing parentheses pop from
        /// it, and a successful parse must end with exactly one entry left.
        /// </summary>
        private ObjectList operands;
        /// <summary>
        /// Stack of pending operators, function tokens, parentheses and argument separators. While
        /// an array constant is read, its raw item values (double, string, ErrorValue, bool) are
        /// parked here too and are removed again before the braces are left.
        /// </summary>
        private ObjectList operators;
        /// <summary>
        /// Optional. When it is null, no start line is logged; it is also handed to every
        /// ReportError call.
        /// </summary>
        private ILogSink sink;
        /// <summary>
        /// Bit flags for the last token: 1 means the start or just after '(', 2 means just after an
        /// operator that still needs an operand, 4 means just after a complete operand, and 8 means
        /// inside a function's argument list. The combined values 9 and 10 mark the points right
        /// after 'F(' and right after a comma.
        /// </summary>
        private int state;
        /// <summary>
        /// Recreated for every formula. StepBack is used once, to undo the look-ahead taken after a
        /// function name.
        /// </summary>
        private FormulaTokenizer tokenizer;
        private ParseContext context;

        /// <summary>
        /// Does nothing; ParseFormula resets the stacks and state on each call.
        /// </summary>
        public void Reset()
        {
        }
        public void SetMessageSink(ILogSink messageSink)
        {
            this.sink = messageSink;
        }
        /// <summary>
        /// The state stays 0 (no flags) until ParseFormula sets it. The context supplies names,
        /// functions, sheets, the A1 or R1C1 choice and the leniency flag.
        /// </summary>
        public FormulaParser(ParseContext parseContext)
        {
            state = 0;
            context = parseContext;
        }
        /// <summary>
        /// Returns null for a null or empty formula. Otherwise it returns the single operand left
        /// at the end, or whatever ReportError returns for the first problem found. sheet scopes
        /// name lookups, and row and column turn relative A1 references into offsets.
        /// </summary>
        public Expression ParseFormula(int sheet, int row, int column, string formula)
        {
            if (formula == null || formula.Length <= 0)
            {
                return null;
            }
            tokenizer = new FormulaTokenizer(formula);
            string token = "";
            operands = new ObjectList();
            operators = new ObjectList();
            // Start state 1 lets the formula open with an operand, a prefix operator or '(', and
            // it makes an immediate ')' count as zero arguments.
            state = 1;
            Operator op = null;
            ErrorValue error = null;
            Expression expression = null;
            // The strict flag is the inverse of context.Lenient and is passed to every error report,
            // so it decides how ParserHelpers.q treats each failure.
            bool strict = !context.Lenient;
            if (this.sink != null)
            {
                // Logs the cell position and the raw formula before any token is read, ending the
                // line with CRLF.
                sink.wT("[" + row + ", " + column + "], Start : " + formula + "\r\n");
            }
            while ((token = tokenizer.NextToken()) != null)
            {
                if (token.Equals("("))
                {
                    // '(' straight after an operand, as in 1(2), is rejected. Otherwise the state
                    // becomes 1, so a ')' that follows at once sees zero items.
                    if (HasState(4))
                    {
                        return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedOperand, "Unexpected operand encountered. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                    }
                    operators.Add(Operator.OpenParen);
                    state = 1;
                }
                else if (token.ToUpper().Equals("TRUE") || token.ToUpper().Equals("FALSE"))
                {
                    // TRUE and FALSE match in any letter case, so true and False give booleans
                    // too.
                    BooleanExpression booleanValue = new BooleanExpression(token.ToUpper().Equals("TRUE"), context);
                    operands.Add(booleanValue);
                    state = 4;
                }
                else if (ParserHelpers.IsStringLiteral(token))
                {
                    // Drops the surrounding quotes and turns each doubled quote into one, so the
                    // token "a""b" becomes a"b.
                    string text = token.Substring(1, (token.Length - 1) - 1).Replace("\"\"", "\"");
                    StringExpression stringValue = new StringExpression(text, context);
                    operands.Add(stringValue);
                    state = 4;
                }
                else if (token.Equals(")"))
                {
                    // After a comma inside a call (state 10), the missing last argument becomes
                    // Expression.Empty, so F(1,) ends up with two arguments.
                    if (HasState(8) && HasState(2))
                    {
                        operands.Add(Expression.Empty);
                        state = 4;
                    }
                    // A ')' right after an operator that still waits for its operand is rejected
                    // unless the operator stack's top is a function token. For example, 1+) fails
                    // here.
                    if (HasState(2) && operators.Count() > 0 && !((operators.Peek() is FunctionToken)))
                    {
                        return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedClosingParenthesis, "Unexpected closing parenthesis encountered. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                    }
                    // CloseParen is never stored. This call only folds pending unary and binary
                    // operators whose precedence is not below CloseParen's, stopping at any other
                    // kind of stack entry.
                    PushOperator(Operator.CloseParen, true);
                    int argumentCount = 0;
                    // Flag 1 means nothing came since '(' or 'F(', so there are zero arguments.
                    // Otherwise the operand just finished is the first one counted.
                    if (HasState(1))
                    {
                        argumentCount = 0;
                    }
                    else
                    {
                        argumentCount = 1;
                    }
                    // Each GroupToken on top of the operator stack is dropped and adds one to the
                    // argument count.
                    while (operators.Count() > 0 && operators.Peek() is GroupToken)
                    {
                        operators.SetCount(operators.Count() - 1);
                        argumentCount++;
                    }
                    // With zero arguments the array stays empty. The function branch accepts that
                    // if the minimum allows, while the group branch rejects it.
                    Expression[] arguments = new Expression[0];
                    if (argumentCount > 0)
                    {
                        arguments = new Expression[argumentCount];
                        int index = 0;
                        // Operands come off in reverse, so filling from the end keeps source
                        // order: for F(a,b) with count 2, b lands in index 1 and a in index 0. If
                        // the operand stack runs out first, the lower slots stay null.
                        while (operands.Count() > 0 && index < argumentCount)
                        {
                            arguments[argumentCount - index - 1] = (Expression)Pop(operands);
                            index++;
                        }
                    }
                    // Several arguments with no function owning them, as in (1,2), are reported as
                    // a missing function name.
                    if (argumentCount > 1 && operators.Count() > 0 && !((operators.Peek() is FunctionToken)))
                    {
                        return ParserHelpers.ReportError(strict, ParseErrorCode.MissingFunctionName, "Missing function name. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                    }
                    if (operators.Count() > 0 && (operators.Peek() is FunctionToken))
                    {
                        FunctionToken function = (FunctionToken)Pop(operators);
                        // Limits are checked only after every argument is collected, and
                        // Expression.Empty placeholders count toward them.
                        if (arguments.Length > function.GetMaxArguments())
                        {
                            return ParserHelpers.ReportError(strict, ParseErrorCode.TooManyArguments, "Too much arguments. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                        }
                        if (arguments.Length < function.GetMinArguments())
                        {
                            return ParserHelpers.ReportError(strict, ParseErrorCode.MissingArguments, "Missing arguments. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                        }
                        FunctionExpression call = new FunctionExpression(function, arguments, context);
                        operands.Push(call);
                    }
                    else
                    {
                        // A plain group must find an ArgumentListToken on top and hold at least
                        // one item, so () is rejected. Only arguments[0] is wrapped.
                        if (operators.Count() == 0 || (operators.Count() > 0 && !(operators.Peek() is ArgumentListToken)) || arguments.Length == 0)
                        {
                            return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedClosingParenthesis, "Unexpected closing parentheses. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                        }
                        operators.SetCount(operators.Count() - 1);
                        operands.Push(new ParenthesizedExpression(arguments[0], context));
                    }
                    // A closed group or a finished call acts as one operand for whatever follows.
                    state = 4;
                }
                else if (token.Equals(","))
                {
                    // A comma right after 'F(' (state 9) or after another comma (state 10) stands
                    // for an omitted argument. So F(,1) and F(1,,2) get Expression.Empty in the
                    // gap.
                    if (HasState(8) && (HasState(2) || HasState(1)))
                    {
                        operands.Push(Expression.Empty);
                        state = 4;
                    }
                    // A comma after an operator still waiting for its operand, as in 1+,2, is
                    // rejected.
                    if (HasState(2))
                    {
                        return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedComma, "Unexpected comma encountered. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                    }
                    // Reducing first completes the argument before the comma as a single operand,
                    // and the separator then sits above it.
                    PushOperator(Operator.ArgumentSeparator, true);
                    state = 10;
                }
                else if (token.Equals("{"))
                {
                    // An array constant cannot follow an operand.
                    if (this.HasState(4))
                    {
                        return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedOperand, "Unexpected operand encountered. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                    }
                    int rowCount = 0;
                    int columnCount = 0;
                    int itemCount = 0;
                    // Each pass reads an optional sign, one item and one delimiter. Items go onto
                    // the operators stack and are gathered into rows once the closing brace is
                    // seen.
                    while (true)
                    {
                        if ((token = tokenizer.NextToken()) == null)
                        {
                            return ParserHelpers.ReportError(strict, ParseErrorCode.InvalidArrayConstant, "Missing closing bracket for array constant. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                        }
                        // A leading sign is recognised with the prefix-operator lookup. It is
                        // consumed here and the next token is treated as the item.
                        Operator sign = ParserHelpers.ToOperator(token, 1);
                        if (sign != null)
                        {
                            if ((token = tokenizer.NextToken()) == null)
                            {
                                return ParserHelpers.ReportError(strict, ParseErrorCode.InvalidArrayConstant, "Missing closing bracket for array constant. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                            }
                        }
                        ErrorValue itemError;
                        if (ParserHelpers.IsNumber(token))
                        {
                            double[] value;
                            double[] buffer = new double[1];
                            value = buffer;
                            // ParseNumber writes its result into the one-element array, which is
                            // then read back at index 0.
                            CellReferenceHelper.ParseNumber(token, value);
                            operators.Push(value[0]);
                        }
                        else if (ParserHelpers.IsStringLiteral(token))
                        {
                            operators.Push((object)token.Substring(1, (token.Length - 1) - 1).Replace("\"\"", "\""));
                        }
                        else if ((itemError = ErrorValue.Parse(token)) != null)
                        {
                            operators.Push((object)itemError);
                        }
                        else if (token.ToUpper().Equals("TRUE"))
                        {
                            operators.Push((true));
                        }
                        else if (token.ToUpper().Equals("FALSE"))
                        {
                            operators.Push((false));
                        }
                        else
                        {
                            return ParserHelpers.ReportError(strict, ParseErrorCode.InvalidArrayConstant, "Invalid token encountered in array constant. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                        }
                        // Only a minus is applied, and only to a number. A plus leaves any item
                        // unchanged, while a minus before a string, error or boolean is rejected.
                        if (sign == UnaryOperatorToken.Minus)
                        {
                            object item = Pop(operators);
                            if (!(item is double))
                            {
                                return ParserHelpers.ReportError(strict, ParseErrorCode.InvalidArrayConstant, "Invalid token encountered in array constant. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                            }
                            double number = (double)item;
                            operators.Push((number * (-1)));
                        }
                        // The token after an item is the delimiter. Running out of tokens here is
                        // reported as an invalid token.
                        if ((token = tokenizer.NextToken()) == null)
                        {
                            return ParserHelpers.ReportError(strict, ParseErrorCode.InvalidArrayConstant, "Invalid token encountered in array constant. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                        }
                        if (token.Equals(","))
                        {
                            // A comma only counts the item; the row goes on.
                            itemCount++;
                        }
                        else if (token.Equals(";"))
                        {
                            // A semicolon closes a row. The first row fixes the column count and
                            // every later row must match it, so {1,2;3,4} sets the count to 2 at
                            // this point.
                            itemCount++;
                            rowCount++;
                            if (columnCount == 0)
                            {
                                columnCount = itemCount;
                            }
                            else if (itemCount != columnCount)
                            {
                                return ParserHelpers.ReportError(strict, ParseErrorCode.InconsistentArrayRows, "The number of items in the rows of the array constant are not consistent. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                            }
                            itemCount = 0;
                        }
                        else if (token.Equals("}"))
                        {
                            // The closing brace ends the last row with the same check, so {1,2;3}
                            // fails because its last row has 1 item against 2.
                            rowCount++;
                            itemCount++;
                            if (columnCount == 0)
                            {
                                columnCount = itemCount;
                            }
                            else if (itemCount != columnCount)
                            {
                                return ParserHelpers.ReportError(strict, ParseErrorCode.InconsistentArrayRows, "The number of items in the rows of the array constant are not consistent. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                            }
                            break;
                        }
                    }
                    // Items were pushed in reading order, so filling from the last row and column
                    // backwards restores that order: {1,2;3,4} pops 4, 3, 2 and 1 into [1][1],
                    // [1][0], [0][1] and [0][0].
                    object[][] items = new object[rowCount][];
                    for (int rowIndex = rowCount - 1; rowIndex >= 0; rowIndex--)
                    {
                        items[rowIndex] = new object[columnCount];
                        for (int columnIndex = columnCount - 1; columnIndex >= 0; columnIndex--)
                        {
                            items[rowIndex][columnIndex] = Pop(operators);
                        }
                    }
                    operands.Push((object)new ArrayExpression(items, context));
                    state = 4;
                }
                else if (ParserHelpers.IsNumber(token))
                {
                    if (this.HasState(4))
                    {
                        return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedOperand, "Unexpected operand encountered. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                    }
                    double[] numberValue;
                    double[] buffer = new double[1];
                    numberValue = buffer;
                    // The parsed value comes back through the one-element buffer.
                    CellReferenceHelper.ParseNumber(token, numberValue);
                    operands.Push((object)new NumberExpression(numberValue[0], context));
                    state = 4;
                }
                else if ((error = ErrorValue.Parse(token)) != null)
                {
                    // An error literal is an operand, so it cannot follow another operand.
                    if (HasState(4))
                    {
                        return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedOperand, "Unexpected operand encountered. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                    }
                    operands.Push(new ErrorExpression(error, context));
                    state = 4;
                }
                else if (ParserHelpers.IsName(token) && ((expression = context.FindName(token, sheet)) != null))
                {
                    // A token that IsName accepts and that the context resolves for this sheet is
                    // replaced by the stored expression. This test runs before the operator and
                    // reference tests, so a resolved name takes priority over them.
                    if (HasState(4))
                    {
                        return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedOperand, "Unexpected operand encountered. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                    }
                    operands.Push(expression);
                    state = 4;
                }
                else if (ParserHelpers.IsStringLiteral(token))
                {
                    if (HasState(4))
                    {
                        return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedOperand, "Unexpected operand encountered. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                    }
                    string text = token.Replace("\"\"", "\"");
                    operands.Push(new StringExpression(text, context));
                    state = 4;
                }
                else if (!HasState(4) && ((op = ParserHelpers.ToOperator(token, 1)) != null))
                {
                    // A prefix operator is recognised only where no operand comes before it. It is
                    // pushed without reducing because its own operand has not been read yet, and
                    // state 2 then demands one.
                    PushOperator(op, false);
                    state = 2;
                }
                else if ((op = ParserHelpers.ToOperator(token, 2)) != null)
                {
                    // A kind-2 operator needs an operand before it and leaves the state at 4, so
                    // the next token must be another operator, a comma or a closing parenthesis.
                    if (!HasState(4))
                    {
                        return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedOperator, "Unexpected operator encountered. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                    }
                    // Reducing with this operator's precedence folds earlier operators of equal or
                    // higher precedence before it is pushed.
                    PushOperator(op, true);
                    state = 4;
                }
                else if ((op = ParserHelpers.ToOperator(token, 3)) != null)
                {
                    // A kind-3 operator needs an operand on both sides: one before it, checked
                    // here, and one after it, demanded by state 2.
                    if (!HasState(4))
                    {
                        return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedOperator, "Unexpected operator encountered. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                    }
                    // For two operators of equal precedence, the earlier one is folded before the
                    // later one is pushed, so a op b op c groups as (a op b) op c.
                    PushOperator(op, true);
                    state = 2;
                }
                else if (((expression = ParseRange(token, sheet, row, column)) != null))
                {
                    // A token that ParseRange accepts, including a single cell, becomes an
                    // operand. An unknown sheet arrives here as an ErrorExpression built from
                    // ErrorValue.Name rather than as null.
                    if (HasState(4))
                    {
                        return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedOperand, "Unexpected operand encountered. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                    }
                    operands.Push((object)expression);
                    state = 4;
                }
                else
                {
                    // Last resort: the token is looked up as a function name, which must be
                    // followed directly by '('.
                    FunctionToken function = context.GetFunctions().Find(token);
                    op = function;
                    if ((function != null))
                    {
                        if (HasState(4))
                        {
                            return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedOperand, "Unexpected operand encountered. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                        }
                        string next = tokenizer.NextToken();
                        if ("(".Equals(next))
                        {
                            // The function token is pushed without reducing and the state becomes
                            // 9. An immediate ')' then gives zero arguments, and an immediate ','
                            // gives an empty first argument.
                            operators.Push((object)op);
                            state = 9;
                            continue;
                        }
                        else
                        {
                            // Without '(' the look-ahead token is pushed back. The name still ends
                            // in the unexpected-token report below, as does any token that no
                            // branch recognised.
                            tokenizer.StepBack();
                            state = 4;
                        }
                    }
                    return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedOperator, "Unexpected token encountered. Offset: " + tokenizer.GetOffset(), formula, this.sink);
                }
            }
            // A formula that ends on an operator still needing an operand, such as 1+, is
            // rejected.
            if (HasState(2))
            {
                return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedOperator, "Unexpected operator encountered. Offset: " + tokenizer.GetOffset(), formula, this.sink);
            }
            // Folds all remaining unary and binary operators whose precedence is not below 0. The
            // fold stops at the first entry of another kind.
            ReduceOperators(0);
            // Anything left on the operator stack, such as a '(' that was never closed, is
            // reported.
            if (operators.Count() > 0)
            {
                return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedOperator, "Unexpected operator encountered. Offset: " + tokenizer.GetOffset(), formula, this.sink);
            }
            else if (operands.Count() > 1)
            {
                // Two or more operands with nothing joining them, such as two adjacent groups, are
                // rejected.
                return ParserHelpers.ReportError(strict, ParseErrorCode.UnexpectedOperand, "Unexpected operand encountered. Offset: " + tokenizer.GetOffset(), formula, this.sink);
            }
            else if (operands.Count() > 0)
            {
                expression = (Expression)Pop(operands);
                return expression;
            }
            // Reached only when the loop produced no operand at all.
            return ParserHelpers.ReportError(strict, ParseErrorCode.UnrecognizedFormula, "Unrecognized formula.", formula, this.sink);
        }
        /// <summary>
        /// Reads an optional Sheet! prefix, an optional $, up to three column letters, an optional
        /// $ and row digits, then builds a ReferenceExpression. It returns null whenever the text
        /// does not fit, so the caller can try other readings. Relative parts are stored as offsets
        /// from the given row and column.
        /// </summary>
        private Expression ParseA1Reference(string text, int row, int column, bool allowWhole)
        {
            if (text.Length <= 0)
            {
                return null;
            }
            bool relativeRow = false;
            bool relativeColumn = false;
            bool absolute = false;
            bool hasColumn = false;
            bool hasRow = false;
            string columnText = null;
            string rowText = null;
            int rowIndex = -1;
            int columnIndex = -1;
            int start = -1;
            int position = 0;
            string sheetName = null;
            // Splits at the first '!'. The sheet part keeps its case, and an empty remainder, as
            // in Sheet1!, gives null.
            if ((position = text.IndexOf('!')) > -1)
            {
                sheetName = StringHelper.Substring(text, 0, position);
                text = (position + 1 < text.Length ? StringHelper.Substring(text, position + 1) : "");
            }
            if (text.Length <= 0)
            {
                return null;
            }
            position = 0;
            // Uppercasing happens after the sheet split, so only the cell part is case-folded.
            text = text.ToUpper();
            // A leading $ is first recorded in absolute. If letters follow, it marks the column as
            // fixed instead.
            if (text[0] == '$')
            {
                position++;
                absolute = true;
            }
            if (position < text.Length && ParserHelpers.IsLetter(text[position]))
            {
                start = position;
                // The column is relative only when the letters start at index 0, that is, with no
                // $ in front.
                relativeColumn = position == 0;
                hasColumn = true;
                position++;
                while (position < text.Length && ParserHelpers.IsLetter(text[position]))
                {
                    position++;
                }
                columnText = StringHelper.Substring(text, start, position);
                // absolute is cleared so that from here on it tracks only a $ placed before the
                // row digits.
                absolute = false;
            }
            // Four or more letters, as in ABCD1, are not accepted as a column.
            if ((columnText != null && columnText.Length > 3))
            {
                return null;
            }
            if ((position < text.Length && text[position] == '$'))
            {
                // If absolute is still set, a lone $ already came before this one with no letters
                // between them, as in $$1.
                if ((absolute))
                {
                    return null;
                }
                position++;
                absolute = true;
            }
            if (position < text.Length && ParserHelpers.IsDigit(text[position]))
            {
                start = position;
                position++;
                hasRow = true;
                // The row is relative unless a $ came just before the digits. For $5 with no
                // letters, the leading $ counts for the row.
                relativeRow = !absolute;
                while (position < text.Length && ParserHelpers.IsDigit(text[position]))
                {
                    position++;
                }
                rowText = StringHelper.Substring(text, start, position);
            }
            // Any leftover characters, as in A1B, mean the text is not a reference.
            if ((position != text.Length))
            {
                return null;
            }
            CellIndex rowRef = null;
            CellIndex columnRef = null;
            if (hasRow)
            {
                // Rows are stored 0-based and, when relative, as offsets. B3 read for row 4 gives
                // 3 - 1 - 4 = -2. A digit run beyond the int range makes int.Parse throw.
                rowIndex = int.Parse(rowText) - 1;
                if (relativeRow)
                {
                    rowIndex -= row;
                }
                rowRef = new CellIndex(rowIndex, relativeRow);
            }
            else
            {
                // A missing row or column is allowed only for range endpoints, where it becomes
                // CellIndex.Whole, as in A:C or 2:5.
                if (allowWhole)
                {
                    rowRef = CellIndex.Whole;
                }
                else
                {
                    return null;
                }
            }
            if (hasColumn)
            {
                // A relative column is stored as ColumnIndex(columnText) minus the current column.
                columnIndex = ParserHelpers.ColumnIndex(columnText);
                if (relativeColumn)
                {
                    columnIndex -= column;
                }
                columnRef = new CellIndex(columnIndex, relativeColumn);
            }
            else
            {
                if (allowWhole)
                {
                    columnRef = CellIndex.Whole;
                }
                else
                {
                    return null;
                }
            }
            int sheetIndex = -1;
            if (sheetName != null)
            {
                // A '!' at the very start leaves an empty sheet name, which is not a reference.
                if (sheetName.Length <= 0)
                {
                    return null;
                }
                // The A1 and R1C1 paths both pass the sheet name through ParserHelpers.q before
                // the lookup.
                sheetName = ParserHelpers.UnquoteSheetName(sheetName);
                // An unknown sheet gives an error expression instead of null, so ParseRange and
                // ParseFormula keep it as the result.
                sheetIndex = context.Sheets.IndexOf(sheetName);
                if ((sheetIndex == -1))
                {
                    return new ErrorExpression(ErrorValue.Name, context);
                }
            }
            // sheetIndex -1 marks a reference written without a sheet prefix.
            return new ReferenceExpression(rowRef, columnRef, sheetIndex, context);
        }
        /// <summary>
        /// Reads R1C1 notation, where R and C are each followed by an absolute number, a bracketed
        /// signed offset, or nothing. The current cell is not needed because offsets are written in
        /// the text itself.
        /// </summary>
        private Expression ParseR1C1Reference(string text, bool allowWhole)
        {
            if (text.Length <= 0)
            {
                return null;
            }
            bool relativeRow = false;
            bool relativeColumn = false;
            bool hasColumn = false;
            bool hasRow = false;
            bool inBracket = false;
            string columnText = null;
            string rowText = null;
            int rowIndex = -1;
            int columnIndex = -1;
            int start = -1;
            int position = 0;
            string sheetName = null;
            if ((position = text.IndexOf('!')) > -1)
            {
                sheetName = StringHelper.Substring(text, 0, position);
                text = (position + 1 < text.Length ? StringHelper.Substring(text, position + 1) : "");
            }
            if (text.Length <= 0)
            {
                return null;
            }
            position = 0;
            text = text.ToUpper();
            // The row part must come first. Text starting with C skips straight to the column part
            // and leaves the row unset.
            if (text[0] == 'R')
            {
                position++;
                hasRow = true;
                start = position;
                // '[' starts a relative offset. The sign stays inside rowText, so int.Parse reads
                // R[-2] as -2 and R[+2] as 2.
                if (position < text.Length && text[position] == '[')
                {
                    position++;
                    start = position;
                    relativeRow = true;
                    inBracket = true;
                    if (position < text.Length && (text[position] == '+' || text[position] == '-'))
                    {
                        position++;
                    }
                }
                if (position < text.Length && ParserHelpers.IsDigit(text[position]))
                {
                    position++;
                    while (position < text.Length && ParserHelpers.IsDigit(text[position]))
                    {
                        position++;
                    }
                }
                // rowText runs from just after R, or after '[', up to the last digit. It is empty
                // for a bare R.
                rowText = StringHelper.Substring(text, start, position);
                if (position < text.Length && text[position] == ']' && inBracket)
                {
                    position++;
                    inBracket = false;
                }
            }
            if (position < text.Length && (text[position] == 'C'))
            {
                position++;
                hasColumn = true;
                start = position;
                // The column may open a bracket only once the row's bracket has been closed.
                if (position < text.Length && text[position] == '[' && (!inBracket))
                {
                    position++;
                    start = position;
                    inBracket = true;
                    relativeColumn = true;
                    if (position < text.Length && (text[position] == '+' || text[position] == '-'))
                    {
                        position++;
                    }
                }
                if (position < text.Length && ParserHelpers.IsDigit(text[position]))
                {
                    position++;
                    while (position < text.Length && ParserHelpers.IsDigit(text[position]))
                    {
                        position++;
                    }
                }
                columnText = StringHelper.Substring(text, start, position);
                if (position < text.Length && text[position] == ']' && inBracket)
                {
                    position++;
                    inBracket = false;
                }
            }
            // Leftover characters, as in R1C1X, mean the text is not an R1C1 reference.
            if ((position != text.Length))
            {
                return null;
            }
            CellIndex rowRef = null;
            CellIndex columnRef = null;
            if (hasRow)
            {
                // A bare R means the current row and is stored as relative offset 0. An empty
                // bracket, R[], is rejected.
                if (rowText.Equals(""))
                {
                    if (relativeRow == false)
                    {
                        rowRef = new CellIndex(0, true);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    // Absolute numbers become 0-based, so R5 gives 4. Bracketed offsets are stored
                    // as written, so R[3] gives 3 and R[-1] gives -1.
                    rowIndex = int.Parse(rowText);
                    if (relativeRow == false)
                    {
                        rowIndex--;
                    }
                    rowRef = new CellIndex(rowIndex, relativeRow);
                }
            }
            else
            {
                // With no R part the text may only be a range endpoint; C3 used that way spans all
                // rows.
                if (allowWhole)
                {
                    rowRef = CellIndex.Whole;
                }
                else
                {
                    return null;
                }
            }
            if (hasColumn)
            {
                // A bare C means the current column, while C[] is rejected, just as for rows.
                if (columnText.Equals(""))
                {
                    if (relativeColumn == false)
                    {
                        columnRef = new CellIndex(0, true);
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    columnIndex = int.Parse(columnText);
                    if (relativeColumn == false)
                    {
                        columnIndex--;
                    }
                    columnRef = new CellIndex(columnIndex, relativeColumn);
                }
            }
            else
            {
                if (allowWhole)
                {
                    columnRef = CellIndex.Whole;
                }
                else
                {
                    return null;
                }
            }
            int sheetIndex = -1;
            if (sheetName != null)
            {
                if (sheetName.Length <= 0)
                {
                    return null;
                }
                // Sheet handling matches the A1 reader: an empty name gives null and an unknown
                // sheet gives a Name error expression.
                sheetName = ParserHelpers.UnquoteSheetName(sheetName);
                sheetIndex = context.Sheets.IndexOf(sheetName);
                if ((sheetIndex == -1))
                {
                    return new ErrorExpression(ErrorValue.Name, context);
                }
            }
            return new ReferenceExpression(rowRef, columnRef, sheetIndex, context);
        }
        /// <summary>
        /// Parses either a single reference or start:end split at the first colon. A single
        /// reference must name one cell, while range endpoints may be whole rows or columns and may
        /// also be defined names.
        /// </summary>
        internal Expression ParseRange(string text, int sheet, int row, int column)
        {
            if (text.Length <= 0)
            {
                return null;
            }
            int separator = -1;
            if ((separator = text.IndexOf(':')) == -1)
            {
                // Without a colon, whole rows and columns are refused, so a bare A or 5 is not
                // read as a reference.
                return (context.UseR1C1 ? ParseR1C1Reference(text, false) : this.ParseA1Reference(text, row, column, false));
            }
            // Both halves are trimmed, and an empty side, as in A1: or :B2, gives null.
            string startText = StringHelper.Substring(text, 0, separator).Trim();
            string endText = StringHelper.Substring(text, separator + 1).Trim();
            if (startText.Length <= 0 || endText.Length <= 0)
            {
                return null;
            }
            Expression start = (context.UseR1C1 ? ParseR1C1Reference(startText, true) : this.ParseA1Reference(startText, row, column, true));
            // A defined name is tried only when the reference reading of that side fails.
            if (start == null && ParserHelpers.IsName(startText))
            {
                start = context.FindName(startText, sheet);
            }
            Expression end = (context.UseR1C1 ? ParseR1C1Reference(endText, true) : this.ParseA1Reference(endText, row, column, true));
            if (end == null && ParserHelpers.IsName(endText))
            {
                end = context.FindName(endText, sheet);
            }
            // If either side is unreadable, the token is not a range and ParseFormula moves on to
            // the function lookup.
            if (start == null || end == null)
            {
                return null;
            }
            // An error endpoint, such as one naming an unknown sheet, replaces the whole range.
            // The start side is checked first.
            if ((start is ErrorExpression))
            {
                return start;
            }
            if ((end is ErrorExpression))
            {
                return end;
            }
            if ((start is ReferenceExpression) && (end is ReferenceExpression))
            {
                ReferenceExpression startRef = (ReferenceExpression)start;
                ReferenceExpression endRef = (ReferenceExpression)end;
                // Two explicit sheets that differ give an error expression built from
                // ErrorValue.Ref. A missing sheet (-1) on either side is accepted, so Sheet1!A1:B2
                // passes.
                if (startRef.GetSheet() != -1 && endRef.GetSheet() != -1 && startRef.GetSheet() != endRef.GetSheet())
                {
                    return new ErrorExpression(ErrorValue.Ref, context);
                }
                CellIndex startRow = startRef.GetRow();
                CellIndex startColumn = startRef.GetColumn();
                CellIndex endRow = endRef.GetRow();
                CellIndex endColumn = endRef.GetColumn();
                // The row pair and the column pair must each pass CellIndex.AgreeOnWhole, and a
                // failure returns null rather than an error. Endpoints that came from names skip
                // both of these checks.
                if (!CellIndex.AgreeOnWhole(startRow, endRow) || !CellIndex.AgreeOnWhole(startColumn, endColumn))
                {
                    return null;
                }
            }
            return new RangeExpression(start, end, context);
        }
        /// <summary>
        /// True when any bit of flag is set in state, so HasState(2) holds for both 2 and 10.
        /// </summary>
        private bool HasState(int flag)
        {
            return ((state & flag) == 0 ? false : true);
        }
        /// <summary>
        /// Reduces first when asked, then pushes. Operator.CloseParen only triggers the reduction
        /// and is never stored.
        /// </summary>
        private void PushOperator(Operator op, bool reduce)
        {
            if ((reduce))
            {
                ReduceOperators(op.GetPrecedence());
            }
            if ((op) != (Operator.CloseParen))
            {
                operators.Push(op);
            }
        }
        /// <summary>
        /// Folds operators off the top while each is an Operator whose precedence is not below the
        /// given value. Because equality also folds, equal-precedence operators already on the
        /// stack are combined before a new one goes on.
        /// </summary>
        private void ReduceOperators(int precedence)
        {
            while (operators.Count() > 0 && operators.Peek() is Operator && !(((Operator)operators.Peek()).GetPrecedence() < precedence))
            {
                if (operators.Peek() is UnaryOperatorToken)
                {
                    // A unary operator wraps only the latest operand.
                    UnaryOperatorToken unary = (UnaryOperatorToken)Pop(operators);
                    UnaryExpression unaryExpression = new UnaryExpression(unary, (Expression)Pop(operands), context);
                    operands.Push(unaryExpression);
                    continue;
                }
                if (operators.Peek() is BinaryOperatorToken)
                {
                    BinaryOperatorToken binary = (BinaryOperatorToken)Pop(operators);
                    // The right operand is popped first because it was pushed last. Swapping these
                    // pops would turn 5-2 into 2-5.
                    Expression right = (Expression)Pop(operands);
                    Expression left = (Expression)Pop(operands);
                    BinaryExpression binaryExpression = new BinaryExpression(binary, left, right, context);
                    operands.Push(binaryExpression);
                    continue;
                }
                else
                {
                    // Any other kind of Operator stops the fold and stays on the stack. A
                    // non-Operator entry on top also ends the loop.
                    return;
                }
            }
        }
        /// <summary>
        /// Returns null instead of throwing when the list is empty. Removal works by shrinking the
        /// count by one.
        /// </summary>
        private object Pop(ObjectList list)
        {
            object item = null;
            if (list.Count() > 0)
            {
                item = list.Peek();
                list.SetCount(list.Count() - 1);
            }
            return item;
        }
    }
    /// <summary>
    /// Keeps, for each ParseContext.ReferenceKey, a list of IReferenceListener objects with no
    /// duplicates under Equals.
    /// </summary>
    internal class ListenerRegistry
    {
        private ObjectMap listeners = new ObjectMap();
        public void Clear()
        {
            listeners.Clear();
        }
        public void Remove(ParseContext.ReferenceKey key)
        {
            // Removes the key together with its whole listener list.
            listeners.Remove(key);
        }
        public void AddListener(ParseContext.ReferenceKey key, IReferenceListener listener)
        {
            // A null key is ignored without any report.
            if (key == null)
            {
                return;
            }
            ItemList<IReferenceListener> list;
            // The list for a key is created on its first listener and stored at once.
            if (listeners.ContainsKey(key))
            {
                list = (ItemList<IReferenceListener>)listeners.Get(key);
            }
            else
            {
                list = new ItemList<IReferenceListener>();
                listeners.Put(key, list);
            }
            // Linear check under Equals, so adding the same listener twice to one key has no
            // effect.
            for (int index = 0; index < list.Count; index++)
            {
                IReferenceListener existing = list[index];
                if (existing.Equals(listener))
                {
                    return;
                }
            }
            list.Add(listener);
        }
        /// <summary>
        /// Returns null when nothing is registered. Otherwise it returns a list, possibly empty, of
        /// the keys for which a listener's R(sheet, row, column) is true. A key is added once per
        /// listener that answers true, so it can appear more than once.
        /// </summary>
        public ItemList<ParseContext.ReferenceKey> FindMismatchedKeys(int sheet, int row, int column)
        {
            if (listeners.Size() == 0)
            {
                return null;
            }
            ItemList<ParseContext.ReferenceKey> keys = new ItemList<ParseContext.ReferenceKey>();
            ItemEnumerator enumerator = listeners.GetKeys();
            while (enumerator.MoveNext())
            {
                ParseContext.ReferenceKey key = (ParseContext.ReferenceKey)enumerator.Current();
                ItemList<IReferenceListener> list = (ItemList<IReferenceListener>)listeners.Get(key);
                foreach (IReferenceListener listener in list)
                {
                    if (listener.R(sheet, row, column))
                    {
                        keys.Add(key);
                    }
                }
            }
            return keys;
        }
        /// <summary>
        /// Returns the live map itself, so changes made through it affect this registry directly.
        /// </summary>
        public ObjectMap GetListeners()
        {
            return listeners;
        }
    }
    /// <summary>
    /// Builds RTF text from a flat map of string properties. Run i is described by keys ending in
    /// _i, and count holds the last run index.
    /// </summary>
    internal class RichTextBuilder
    {
        /// <summary>
        /// Cache of the built text. Once it is set, Build returns it without rereading properties,
        /// so later edits to the map are not reflected.
        /// </summary>
        protected internal string cachedText;
        /// <summary>
        /// Holds string values only, because GetValue casts every entry to string.
        /// </summary>
        protected internal ObjectMap properties = new ObjectMap();
        public string defaultValue = "";
        /// <summary>
        /// Passed unchanged to the RichTextWriter on each build.
        /// </summary>
        private int options;
        public RichTextBuilder(int options)
        {
            this.options = options;
        }
        public string Build()
        {
            // Building happens only while nothing is cached. If count is missing or negative
            // nothing gets cached, so every call tries again and returns null.
            if (cachedText == null && this.properties != null)
            {
                int lastRun = -1;
                if (this.properties.ContainsKey("count"))
                {
                    lastRun = ParseInt((string)this.properties.Get("count"), -1);
                }
                if (lastRun >= 0)
                {
                    RichTextWriter writer = new RichTextWriter(options);
                    // count is the last index, inclusive: count 2 produces runs 0, 1 and 2.
                    for (int index = 0; index <= lastRun; index++)
                    {
                        string fontName = this.GetValue(this.properties, "rFont_" + index, null);
                        int fontIndex = -1;
                        // The run's charset defaults to -1 when absent, while the font registered
                        // below uses 0 for the same missing value.
                        int charset = ParseInt(this.GetValue(this.properties, "charset_" + index, null), -1);
                        if (fontName != null)
                        {
                            // A font is registered only when rFont_i is present; otherwise the run
                            // gets font index -1.
                            fontIndex = writer.AddFont(fontName, ParseInt(this.GetValue(this.properties, "charset_" + index, null), 0));
                        }
                        string color = this.GetValue(this.properties, "color_rgb_" + index, null);
                        int colorIndex = -1;
                        if (color != null)
                        {
                            // Masks the value to 24 bits and splits it into red, green and blue. A
                            // parsed value of 0xFF336699 becomes 0x336699, giving 51, 102 and 153.
                            int rgb = (int)(StringUtil.ParseHexColor(color) & 0xffffff);
                            colorIndex = writer.AddColor(rgb >> 16 & 0xff, rgb >> 8 & 0xff, rgb & 0xff);
                        }
                        // A missing size gives 0 and missing style flags give false, while text,
                        // underline and vertical alignment may be passed as null. An unparsable
                        // number or flag throws from ParseInt or ParseBoolean and leaves nothing
                        // cached.
                        writer.AddRun(this.GetValue(this.properties, "t_" + index, null), fontIndex, colorIndex, charset, ParseInt(this.GetValue(this.properties, "sz_" + index, null), 0), ParseBoolean(this.GetValue(this.properties, "b_" + index, null), false), ParseBoolean(this.GetValue(this.properties, "i_" + index, null), false), ParseBoolean(this.GetValue(this.properties, "strike_" + index, null), false), ParseBoolean(this.GetValue(this.properties, "outline_" + index, null), false), ParseBoolean(this.GetValue(this.properties, "shadow_" + index, null), false), this.GetValue(this.properties, "u_" + index, null), this.GetValue(this.properties, "vertAlign_" + index, null));
                    }
                    cachedText = writer.ToRtf();
                }
            }
            return cachedText;
        }
        /// <summary>
        /// Returns the fallback only when the key is absent. A key that is present with a null
        /// value returns null.
        /// </summary>
        private string GetValue(ObjectMap map, string key, string fallback)
        {
            string value;
            if (map.ContainsKey(key))
            {
                value = (string)map.Get(key);
            }
            else
            {
                value = fallback;
            }
            return value;
        }
        /// <summary>
        /// Null or empty text gives the fallback, and TRUE or FALSE match in any letter case.
        /// Anything else throws.
        /// </summary>
        private bool ParseBoolean(string text, bool fallback)
        {
            bool result;
            if (text == null || text.Equals(""))
            {
                result = fallback;
            }
            else if (text.ToUpper().Equals("TRUE"))
            {
                result = true;
            }
            else if (text.ToUpper().Equals("FALSE"))
            {
                result = false;
            }
            else
            {
                throw new Exception("Error parsing boolean value [" + text + "].");
            }
            return result;
        }
        /// <summary>
        /// Null or empty text gives the fallback. Any text that int.TryParse rejects, including
        /// values beyond the int range, throws.
        /// </summary>
        private int ParseInt(string text, int fallback)
        {
            int parsed, result;
            if (text == null || text.Equals(""))
            {
                result = fallback;
            }
            else
            {
                bool success = int.TryParse(text, out parsed);
                if (!success)
                {
                    throw new Exception("Error parsing long value [" + text + "].");
                }
                result = parsed;
            }
            return result;
        }
    }
}
