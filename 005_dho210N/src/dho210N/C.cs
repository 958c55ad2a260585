/*
 * Holds a signed number kept as a digit string with a power-of-ten exponent (gH), which it turns
 * into System.Decimal values and three text forms. It also holds the row-reading side of data
 * statements. gz declares a cursor over rows of named columns: bt serves rows already held in
 * memory, and bw reads them from a live result set. gE pairs the value columns of an INSERT,
 * UPSERT, UPDATE or DELETE with target column names, target metadata and the position of each
 * value column in a gz source, and calls two virtual hooks as it fills these in. gQ only declares
 * one abstract member for subclasses.
 */
using System;
using EvdeFen.Sql;
using System.Globalization;
namespace dho210N
{
    /// <summary>
    /// The value is the digit string times ten to the exponent, negated when positive is false, as
    /// the default text form of k and the parse in L both show.
    /// </summary>
    public class gH
    {
        /// <summary>
        /// Format selectors compared by k: m gives plain notation, K gives a
        /// one-digit-before-the-point form with an exponent, and Q gives the raw digits plus the
        /// stored exponent. Any other value falls through to the same form as Q. These are mutable
        /// public statics, so k compares against whatever they hold at call time.
        /// </summary>
        public static int Q = 0;
        public static int m = 1;
        public static int K = 2;
        /// <summary>
        /// A negative exponent moves the decimal point left into or past the digits, and a positive
        /// one appends that many zeros to the value.
        /// </summary>
        private int exponent;
        private bool positive;
        /// <summary>
        /// Every method reads the digits back through ToString, and all lengths and substrings are
        /// computed on that text.
        /// </summary>
        private FgU digitsValue;
        /// <summary>
        /// Stores the parts as given, without normalising, so trailing zeros survive here and are
        /// stripped only by the m and K forms of k.
        /// </summary>
        public gH(string digits, int exponent, bool positive)
        {
            this.digitsValue = new FgU(digits);
            this.exponent = exponent;
            this.positive = positive;
        }
        public int u()
        {
            int result;
            {
                result = this.exponent; return result;
            }
        }
        /// <summary>
        /// Counts the digits needed to write the value without an exponent. For "12345": exponent 3
        /// gives 8, exponent -2 gives 5 because the point falls inside the digits, and exponent -7
        /// gives 7, counting the two zeros after the point.
        /// </summary>
        public int J()
        {
            int result;
            {
                int length = this.digitsValue.ToString().Length;
                int precision;
                {
                    if (this.exponent >= 0) {
                        precision = length + this.exponent;
                    }else{
                        if ((-this.exponent) <= length) {
                            precision = length;
                        }else{
                            precision = -this.exponent;
                        }
                    }
                }
                result = precision;
            }
            return result;
        }
        public bool b()
        {
            bool result;
            {
                result = positive; return result;
            }
        }
        /// <summary>
        /// Converts to decimal, truncating digits rather than rounding when the value needs more
        /// than precision digits. A precision of zero or less yields 0. When J() fits within
        /// precision, the exact Q-form text is parsed; NumberStyles.Any accepts its leading sign
        /// and E exponent.
        /// </summary>
        public decimal L(int precision)
        {
            decimal result;
            {
                if (precision <= 0) {
                    result = new decimal(0);
                }else{
                    if (J() <= precision) {
                        string text = ToString();
                        result = decimal.Parse(text, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture);
                    }else{
                        string digits = this.digitsValue.ToString();
                        // pointPos is the number of digits before the decimal point: "12345" with
                        // exponent -2 gives 3, and with exponent -7 it gives -2, meaning two zeros
                        // sit between the point and the first digit.
                        int pointPos = digits.Length + u();
                        string intPart;
                        string fracPart;
                        // For values below one, precision counts places after the point, including
                        // the leading zeros. For "12345" with exponent -7 and precision 4: 4 > 2
                        // and 4 < 7, so the fraction is "00" followed by the first two digits,
                        // giving 0.0012. A precision of 2 or less yields 0.0.
                        if (pointPos <= 0) {
                            intPart = "0";
                            if (precision <= -pointPos) {
                                fracPart = "0";
                            }else{
                                if (precision < (digits.Length + (-pointPos))) {
                                    fracPart = Zeros(-pointPos) + JavaStrings.Substring(digits, 0, precision - (-pointPos));
                                }else{
                                    fracPart = Zeros(-pointPos) + digits;
                                }
                            }
                        }else{
                            // With pointPos at or beyond the digit count, every digit lies before
                            // the point, so the fraction is just "0".
                            if (pointPos >= digits.Length) {
                                fracPart = "0";
                                if (precision <= digits.Length) {
                                    if (digits.Length == precision) {
                                        intPart = digits;
                                    }else{
                                        intPart = JavaStrings.Substring(digits, 0, precision);
                                    }
                                }else{
                                    if (precision < pointPos) {
                                        if (pointPos == digits.Length) {
                                            intPart = digits;
                                        }else{
                                            intPart = digits + Zeros(pointPos - digits.Length);
                                        }
                                    }else{
                                        intPart = digits + Zeros(precision - digits.Length);
                                    }
                                }
                            }else{
                                // When the point falls inside the digits, both branches of count
                                // give precision, since they differ only when precision equals
                                // pointPos. Otherwise the integer part is the first pointPos
                                // digits and the fraction runs from pointPos up to index
                                // precision: "12345" with exponent -2 and precision 4 gives "123"
                                // and "4", so 123.4.
                                if (precision <= pointPos) {
                                    int count;
                                    if (pointPos == precision) {
                                        count = pointPos;
                                    }else{
                                        count = precision;
                                    }
                                    intPart = JavaStrings.Substring(digits, 0, count);
                                    fracPart = "0";
                                }else{
                                    intPart = JavaStrings.Substring(digits, 0, pointPos);
                                    if (precision < digits.Length) {
                                        fracPart = JavaStrings.Substring(digits, pointPos, precision);
                                    }else{
                                        fracPart = JavaStrings.Substring(digits, pointPos, digits.Length);
                                    }
                                }
                            }
                        }
                        // The sign is added only here, and the invariant culture makes "." the
                        // separator whatever the current culture is.
                        string number = ((this.b() ? "" : "-")) + intPart + "." + fracPart;
                        result = decimal.Parse(number, CultureInfo.InvariantCulture);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// A digit string of exactly "0" short-circuits every format and carries no sign, so a
        /// negative zero prints as "0".
        /// </summary>
        public string k(int format)
        {
            string result;
            {
                string digits = digitsValue.ToString();
                if (digits.Equals("0")) {
                    result = digits;
                }else{
                    if (format == m) {
                        int exp = this.exponent;
                        // Stripping keeps the value unchanged, because each removed zero raises
                        // the exponent by one: "12500" with exponent -4 becomes "125" with
                        // exponent -2.
                        int trailing = CountTrailingZeros(digits);
                        if (trailing > 0) {
                            digits = JavaStrings.Substring(digits, 0, digits.Length - trailing);
                            exp += trailing;
                        }
                        TextBuilder builder = new TextBuilder();
                        if (exp == 0) {
                            if (!positive) {
                                builder.va("-");
                            }
                            builder.va(digits);
                        }else{
                            if (exp > 0) {
                                if (!positive) {
                                    builder.va("-");
                                }
                                builder.va(digits);
                                builder.va(Zeros(exp));
                            }else{
                                // pointPos is the count of digits before the point: "125" with exp
                                // -2 gives 1, exp -3 gives 0 (the "0." branch), and exp -5 gives
                                // -2, so two zeros are needed after "0.".
                                int pointPos = digits.Length - (-exp);
                                if (pointPos == 0) {
                                    builder.jP(0, "0.");
                                    builder.va(digits);
                                }else{
                                    if (pointPos > 0) {
                                        builder.va(digits);
                                        builder.jP(pointPos, ".");
                                    }else{
                                        builder.va(digits);
                                        builder.jP(0, Zeros(-pointPos));
                                        builder.jP(0, "0.");
                                    }
                                }
                                if (!positive) {
                                    builder.jP(0, "-");
                                }
                            }
                        }
                        result = builder.ToString();
                    }else{
                        if (format == K) {
                            int exp = this.exponent;
                            // Same trailing-zero stripping as the m form, so the exponent below is
                            // computed on the shortened digits.
                            int trailing = CountTrailingZeros(digits);
                            if (trailing > 0) {
                                digits = JavaStrings.Substring(digits, 0, digits.Length - trailing);
                                exp += trailing;
                            }
                            TextBuilder builder = new TextBuilder();
                            builder.va(digits);
                            builder.jP(1, ".");
                            if (digits.Length == 1) {
                                builder.va("0");
                            }
                            if (exp >= 0) {
                                // scientific is the power of ten of the first digit. For "125":
                                // exp 3 gives 5, while exp -2 gives 0 and no exponent part is
                                // added.
                                int scientific = digits.Length - 1 + exp;
                                if (scientific > 0) {
                                    builder.va("E+");
                                    builder.va((object)scientific);
                                }
                            }else{
                                // This equals digits.Length - 1 + exp, the same formula as above;
                                // the split only picks E+ or E-. For "125" with exp -4 the result
                                // is -2, and zero adds no exponent.
                                int scientific = digits.Length - 1 - (-exp);
                                if (scientific > 0) {
                                    builder.va("E+");
                                    builder.va((object)scientific);
                                }else{
                                    if (scientific < 0) {
                                        builder.va("E-");
                                        builder.va((object)(-scientific));
                                    }
                                }
                            }
                            if (!positive) {
                                builder.jP(0, "-");
                            }
                            result = builder.ToString();
                        }else{
                            // Covers Q and every unrecognised format value: no trailing-zero
                            // stripping, and the exponent is used exactly as stored, so "12500"
                            // with exponent -4 keeps all five digits.
                            TextBuilder builder = new TextBuilder();
                            if (!positive) {
                                builder.va("-");
                            }
                            builder.va(digits);
                            if (exponent != 0) {
                                if (exponent > 0) {
                                    builder.va("E+");
                                    builder.va((object)(exponent));
                                }else{
                                    builder.va("E-");
                                    builder.va((object)(-exponent));
                                }
                            }
                            result = builder.ToString();
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Uses the Q form, which L also parses for exact conversion, so that form must stay
        /// readable by decimal.Parse.
        /// </summary>
        public override string ToString()
        {
            string result;
            {
                result = k(Q); return result;
            }
        }
        /// <summary>
        /// A count of zero or less skips the loop entirely.
        /// </summary>
        private string Zeros(int count)
        {
            string result;
            {
                TextBuilder builder = new TextBuilder();
                while (count-- > 0){
                    builder.va('0');
                }
                result = builder.ToString();
            }
            return result;
        }
        /// <summary>
        /// The scan stops at index 1, so the first two characters are never counted: "100" gives 1,
        /// "1000" gives 2 and "10" gives 0. The m and K forms therefore never shorten the digits
        /// below two characters.
        /// </summary>
        private int CountTrailingZeros(string digits)
        {
            int result;
            {
                int count = 0;
                int index = digits.Length - 1;
                while ((index > 1) && (digits[index] == '0')){
                    count++;
                    index--;
                }
                result = count;
            }
            return result;
        }
    }// End Class
}// End Namespace
namespace dho210N
{
    /// <summary>
    /// Abstract subclass of gK that adds one member, xl, which subclasses implement to produce an
    /// FUm from a context, a column description and a row.
    /// </summary>
    internal abstract class gQ : gK
    {
        public abstract FUm xl(CC context, ColumnInfo column, HubSpotScriptItem row);
    }// End Class
}// End Namespace
namespace dho210N
{
    /// <summary>
    /// Builds parallel per-column arrays linking the value columns of a statement to its target
    /// columns and to a gz source; subclasses react through the V and eh hooks.
    /// </summary>
    internal class gE
    {
        /// <summary>
        /// Passes no metadata and ignoreMissing false, so metadata is looked up from the connection
        /// whenever the statement names a table.
        /// </summary>
        public gE(gz source, SqlParser parser, IDataConnection connection) : this(source, parser, connection, (TableColumns)(null), false)
        {
        }
        /// <summary>
        /// ea, eW and ed take the value columns, target columns and table from the parsed
        /// statement; for statement types other than the four handled they return null.
        /// </summary>
        public gE(gz source, SqlParser parser, IDataConnection connection, TableColumns metadata, bool ignoreMissing) : this(source, ea(parser), eW(parser), ed(parser), metadata, connection, ignoreMissing)
        {
        }
        public gE(gz source, SqlCollection<SqlColumn> valueColumns, SqlCollection<SqlColumn> targetColumns, SqlTable table, IDataConnection connection) : this(source, valueColumns, targetColumns, table, connection, false)
        {
        }
        public gE(gz source, SqlCollection<SqlColumn> valueColumns, SqlCollection<SqlColumn> targetColumns, SqlTable table, IDataConnection connection, bool ignoreMissing) : this(source, valueColumns, targetColumns, table, (TableColumns)(null), connection, ignoreMissing)
        {
        }
        public gE(gz source, SqlCollection<SqlColumn> valueColumns, SqlCollection<SqlColumn> targetColumns, SqlTable table, TableColumns metadata, IDataConnection connection, bool ignoreMissing)
        {
            // Metadata is fetched only when a table is known and none was passed; a null table
            // leaves metadata null, so every bap entry stays null.
            if ((table != null) && (metadata == null)) {
                metadata = gg.I(connection, table.GetCatalog(), table.GetSchema(), table.GetName());
            }
            // An empty target list combined with available metadata makes every metadata column a
            // target, in metadata order.
            if ((targetColumns.Size() == 0) && (metadata != null)) {
                targetColumns = w(table, metadata);
            }
            // m is sized by the value count and the other three by the target count, but the loop
            // indexes all four by value position, so the target list needs at least as many
            // entries as the value list.
            m = new string[valueColumns.Size()];
            bap = new ColumnInfo[targetColumns.Size()];
            R = new string[targetColumns.Size()];
            baq = new int[targetColumns.Size()];
            // V runs before any slot is filled. Because C# runs this base constructor before a
            // subclass constructor body, overrides of V and eh see only subclass field
            // initializers, not constructor assignments.
            V();
            int index;
            for (index = 0; index < valueColumns.Size(); index += 1){
                this.m[index] = valueColumns.Get(index).GetColumnName();
                // baq holds the source position of each value column, looked up by lowercased
                // name; both gz implementations shown return -1 for an unknown name.
                baq[index] = source.eh(m[index].ToLower());
                R[index] = targetColumns.Get(index).GetColumnName().ToLower();
                if (metadata != null) {
                    // With ignoreMissing, a target absent from the metadata gets a null slot;
                    // otherwise metadata.I is used for every target.
                    if (ignoreMissing) {
                        int position = metadata.g(targetColumns.Get(index).GetColumnName(), null);
                        if (position == -1) {
                            bap[index] = null;
                        }else{
                            bap[index] = metadata.D(position);
                        }
                    }else{
                        bap[index] = metadata.I(targetColumns.Get(index).GetColumnName());
                    }
                }
                // The per-column hook runs after all four arrays are filled for this index.
                eh(index);
            }
        }
        /// <summary>
        /// Creates one column per metadata entry, from index 0 to metadata.r() - 1, each bound to
        /// the given table.
        /// </summary>
        private static SqlCollection<SqlColumn> w(SqlTable table, TableColumns metadata)
        {
            SqlCollection<SqlColumn> result;
            {
                SqlCollection<SqlColumn> columns = new SqlCollection<SqlColumn>();
                for (int index = 0; index < metadata.r(); index += 1){
                    columns.Add((SqlColumn)(new SqlGeneralColumn(table, metadata.w(index))));
                }
                result = columns;
            }
            return result;
        }
        public virtual void V()
        {
        }
        public virtual void eh(int index)
        {
        }
        /// <summary>
        /// Returns the select-list columns of the statement, which supply the values for every
        /// handled type, DELETE included.
        /// </summary>
        private static SqlCollection<SqlColumn> ea(SqlParser parser)
        {
            SqlCollection<SqlColumn> columns = null;
            SqlCollection<SqlColumn> result;
            {
                if (parser.GetStatementType() == StatementType.INSERT) {
                    columns = parser.GetInsert().GetSelect().GetColumns();
                }else{
                    if (parser.GetStatementType() == StatementType.UPSERT) {
                        columns = parser.GetUpsert().GetSelect().GetColumns();
                    }else{
                        if (parser.GetStatementType() == StatementType.UPDATE) {
                            columns = parser.GetUpdate().GetSelect().GetColumns();
                        }else{
                            if (parser.GetStatementType() == StatementType.DELETE) {
                                columns = parser.GetDelete().GetSelect().GetColumns();
                            }
                        }
                    }
                }
                result = columns;
            }
            return result;
        }
        /// <summary>
        /// For DELETE this returns the select columns again, so values and targets are the same
        /// list for that type.
        /// </summary>
        private static SqlCollection<SqlColumn> eW(SqlParser parser)
        {
            SqlCollection<SqlColumn> columns = null;
            SqlCollection<SqlColumn> result;
            {
                if (parser.GetStatementType() == StatementType.INSERT) {
                    columns = parser.GetInsert().GetColumns();
                }else{
                    if (parser.GetStatementType() == StatementType.UPSERT) {
                        columns = parser.GetUpsert().GetColumns();
                    }else{
                        if (parser.GetStatementType() == StatementType.UPDATE) {
                            columns = parser.GetUpdate().GetColumns();
                        }else{
                            if (parser.GetStatementType() == StatementType.DELETE) {
                                columns = parser.GetDelete().GetSelect().GetColumns();
                            }
                        }
                    }
                }
                result = columns;
            }
            return result;
        }
        /// <summary>
        /// Picks the table named by the statement, or null for types other than the four handled.
        /// </summary>
        private static SqlTable ed(SqlParser parser)
        {
            SqlTable table = null;
            SqlTable result;
            {
                if (parser.GetStatementType() == StatementType.INSERT) {
                    table = parser.GetInsert().GetTable();
                }else{
                    if (parser.GetStatementType() == StatementType.UPSERT) {
                        table = parser.GetUpsert().GetTable();
                    }else{
                        if (parser.GetStatementType() == StatementType.UPDATE) {
                            table = parser.GetUpdate().GetTable();
                        }else{
                            if (parser.GetStatementType() == StatementType.DELETE) {
                                table = parser.GetDelete().GetTable();
                            }
                        }
                    }
                }
                result = table;
            }
            return result;
        }
        /// <summary>
        /// These are readonly references only; the array contents can still be written after
        /// construction.
        /// </summary>
        public readonly string[] m;
        public readonly ColumnInfo[] bap;
        public readonly string[] R;
        public readonly int[] baq;
    }// End Class
}// End Namespace
namespace dho210N
{
    /// <summary>
    /// Contract as the shown implementations use it: fe advances to the next row and returns false
    /// when none remains, eh gives a column position or -1, and fQ releases the underlying data.
    /// </summary>
    internal abstract class gz
    {
        public abstract bool fe();
        public abstract string[] ff();
        public abstract int eh(string name);
        public abstract int fc();
        public abstract bool ea(int column);
        public abstract string eW(int column);
        public abstract int s(int column, byte[] buffer, int offset, int length);
        public abstract void fQ();
    }// End Class
}// End Namespace
namespace dho210N
{
    internal sealed class bt : gz
    {
        /// <summary>
        /// A null source leaves no rows, no column names and no index, so fe returns false at once
        /// and eh returns -1.
        /// </summary>
        public bt(zV source)
        {
            this.position = -1;
            rowCount = 0;
            {
                ColumnInfo[] columns;
                int count;
                int index;
                if (source != null) {
                    columnIndex = source.L();
                    rows = source.C();
                    rowCount = rows.Size();
                    columns = source.r();
                    count = columns.Length;
                    columnNames = new string[count];
                    index = 0;
                    while (index < count){
                        columnNames[index] = columns[index].GetColumnName();
                        index += 1;
                    }
                }
            }
        }
        /// <summary>
        /// Tries the exact name first and then its lowercase form; gE already passes lowercased
        /// names, so only lowercase keys match from there.
        /// </summary>
        public override int eh(string name)
        {
            int result;
            {
                if (columnIndex == null) {
                    result = -1;
                }else{
                    if (columnIndex.ContainsKey((object)name)) {
                        result = (int)columnIndex.C(name);
                    }else{
                        name = name.ToLower();
                        if (columnIndex.ContainsKey((object)name)) {
                            result = (int)columnIndex.C(name);
                        }else{
                            result = -1;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// position starts at -1, so the first call moves to row 0. Past the end, current still
        /// holds the last row.
        /// </summary>
        public override bool fe()
        {
            bool result;
            {
                this.position += 1;
                if (position >= rowCount) {
                    result = false;
                }else{
                    current = rows.Get(position);
                    result = true;
                }
            }
            return result;
        }
        public override string[] ff()
        {
            string[] result;
            {
                result = columnNames; return result;
            }
        }
        public override int fc()
        {
            int result;
            {
                result = rowCount; return result;
            }
        }
        /// <summary>
        /// With no current row the answer is true. The FRQ.cik check compares references, so only
        /// that exact string instance counts, not an equal string. A null value gives false.
        /// </summary>
        public override bool ea(int column)
        {
            bool result;
            {
                if (current == null) {
                    result = true;
                }else{
                    string value = current.GetValue(column);
                    if (object.ReferenceEquals(FRQ.cik, value)) {
                        result = true;
                    }else{
                        if (value == null) {
                            result = false;
                        }else{
                            result = true;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// No current row and the FRQ.cik sentinel both yield null, the same as a stored null.
        /// </summary>
        public override string eW(int column)
        {
            string result;
            {
                if (current == null) {
                    result = null;
                }else{
                    string value = current.GetValue(column);
                    if (object.ReferenceEquals(FRQ.cik, value)) {
                        result = null;
                    }else{
                        result = value;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns -1 when there is no row, for the sentinel, and for any value that is not an FUm.
        /// An FUm fills the buffer and its IOException is rethrown wrapped in VC.
        /// </summary>
        public override int s(int column, byte[] buffer, int offset, int length)
        {
            int result;
            {
                if (current == null) {
                    result = -1;
                }else{
                    object value;
                    // With a column index, the value comes through the FPL cast chain instead of
                    // GetValue; that cast throws InvalidCastException if the current row is not an
                    // FPL.
                    if (columnIndex != null) {
                        value = ((FPL)(object)current).Y().N().X(column);
                    }else{
                        value = current.GetValue(column);
                    }
                    if (object.ReferenceEquals(FRQ.cik, value)) {
                        result = -1;
                    }else{
                        if (value is FUm) {
                            try {
                                return (int)((value as FUm).I(buffer, offset, length));
                            }catch (System.IO.IOException ex) {
                                throw new VC("", ax.kc(ex), (System.Exception)ex);
                            }
                        }else{
                            result = -1;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Drops the rows and the name index, after which eh returns -1; rowCount, position and
        /// current are left as they were.
        /// </summary>
        public override void fQ()
        {
            columnIndex = null;
            rows = null;
        }
        private JavaStyleList<HubSpotScriptItem> rows;
        private KeyValueTable columnIndex;
        private int position;
        private HubSpotScriptItem current;
        private int rowCount;
        private string[] columnNames;
    }// End Class
}// End Namespace
namespace dho210N
{
    internal sealed class bw : gz
    {
        /// <summary>
        /// Column names are read once, here; any exception while reading metadata leaves an empty
        /// name array.
        /// </summary>
        public bw(IDataStatement statement, IResultSet resultSet)
        {
            this.statement = statement;
            this.resultSet = resultSet;
            ColumnInfo[] columns = null;
            int count = 0;
            try {
                columns = this.resultSet.GetMetadata();
                count = columns.Length;
            }catch (System.Exception) {
            }
            columnNames = new string[count];
            int index;
            for (index = 0; index < count; index += 1){
                columnNames[index] = columns[index].GetColumnName();
            }
        }
        /// <summary>
        /// Matching uses JavaStrings.EqualsIgnoreCase against freshly read metadata, and the first match wins. Any error
        /// while reading the metadata gives -1.
        /// </summary>
        public override int eh(string name)
        {
            int result;
            {
                if (resultSet == null) {
                    result = -1;
                }else{
                    ColumnInfo[] columns = null;
                    int count;
                    int index;
                    ColumnInfo column;
                    try {
                        columns = resultSet.GetMetadata();
                        count = columns == null ? 0 : columns.Length;
                        for (index = 0; index < count; index += 1){
                            column = columns[index];
                            if (JavaStrings.EqualsIgnoreCase(name, column.GetColumnName())) {
                                return index;
                            }
                        }
                    }catch (System.Exception) {
                    }
                    result = -1;
                }
            }
            return result;
        }
        /// <summary>
        /// Any exception from Next is reported as false, so a read error ends iteration the same
        /// way the last row does.
        /// </summary>
        public override bool fe()
        {
            bool result;
            {
                if (resultSet != null) {
                    try {
                        result = resultSet.Next();
                    }catch (System.Exception) {
                        result = false;
                    }
                }else{
                    result = false;
                }
            }
            return result;
        }
        public override string[] ff()
        {
            string[] result;
            {
                result = columnNames; return result;
            }
        }
        /// <summary>
        /// Always throws, so callers must not ask this source for its row count.
        /// </summary>
        public override int fc()
        {
            throw sP.H("NotImplemented", "This feature is not yet implemented.", new object[0]);
        }
        /// <summary>
        /// True whenever GetValue returns without throwing; EI maps to false and any other
        /// exception is rethrown wrapped in VC.
        /// </summary>
        public override bool ea(int column)
        {
            bool result;
            {
                if (resultSet == null) {
                    result = false;
                }else{
                    try {
                        resultSet.GetValue(column);
                        result = true;
                    }catch (EI) {
                        result = false;
                    }catch (System.Exception ex) {
                        throw new VC("", ax.kc(ex), (System.Exception)ex);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Reads the value through the two-argument GetValue and casts it to string; EI yields null
        /// and other exceptions are wrapped in VC.
        /// </summary>
        public override string eW(int column)
        {
            string result;
            {
                if (resultSet == null) {
                    result = null;
                }else{
                    try {
                        result = (string)resultSet.GetValue(column, 16);
                    }catch (EI) {
                        result = null;
                    }catch (System.Exception ex) {
                        throw new VC("", ax.kc(ex), (System.Exception)ex);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Always throws; byte reads are served only by bt.
        /// </summary>
        public override int s(int column, byte[] buffer, int offset, int length)
        {
            throw sP.H("", "Not Implemented.", new object[0]);
        }
        /// <summary>
        /// Closes the result set before the statement, each in its own try, so a failing first
        /// close does not skip the second and no exception leaves this method.
        /// </summary>
        public override void fQ()
        {
            System.Exception error;
            try {
                resultSet.Close();
            }catch (System.Exception ex) {
                error = ex;
            }
            try {
                statement.Close();
            }catch (System.Exception ex) {
                error = ex;
            }
        }
        private IResultSet resultSet;
        private IDataStatement statement;
        private string[] columnNames;
    }// End Class
}// End Namespace
