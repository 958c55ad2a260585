using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvdeFen.Script;
using Xunit;

namespace BackEnd.Tests.ScriptRuntime
{
    /// <summary>
    /// The script runtime as a part joins it: the part derives its own item and context, runs its
    /// own operation type, and registers its operations under their MELMETRO names.
    /// </summary>
    public class ScriptRuntimeTests
    {
        /// <summary>
        /// Both the rsb prefix under this namespace and the api prefix under another parse as
        /// script documents.
        /// </summary>
        private const string Ns = "xmlns:rsb=\"http://www.melmetro.com/ns/rsbscript/2\"";

        /// <summary>
        /// The part's own item type; rows pushed through a PartContext are created as this type.
        /// </summary>
        internal class PartItem : ScriptItem
        {
        }

        internal interface IPartOperation
        {
            void Exec(PartContext context);
        }

        internal class PartContext : ScriptContext<PartItem>
        {
            /// <summary>
            /// The part's own operations run here, and anything else goes on to the base runtime.
            /// </summary>
            protected override void Execute(object operation)
            {
                IPartOperation own = operation as IPartOperation;
                if (own == null)
                {
                    base.Execute(operation);
                    return;
                }
                own.Exec(this);
            }
        }

        /// <summary>
        /// Lists the rows of the table named by its TableName input, one pushed row per name.
        /// </summary>
        internal class ListRowsOperation : IPartOperation
        {
            /// <summary>
            /// TableName must be a key here; any other name makes the indexer throw.
            /// </summary>
            public static readonly Dictionary<string, string[]> Tables = new Dictionary<string, string[]>
            {
                { "Items", new[] { "alpha", "beta" } },
                { "Users", new[] { "ann" } },
            };

            public void Exec(PartContext context)
            {
                string table = context.GetInput("TableName");
                foreach (string name in Tables[table])
                {
                    context.SetOutput("Name", name);
                    context.SetOutput("Table", table);
                    // Each push hands on one row holding the Name and Table just set.
                    context.PushItem();
                }
            }
        }

        private static PartContext NewContext(List<ScriptItem> rows)
        {
            PartContext context = new PartContext();
            // The script calls this as testadoListRows, and the runtime resolves that name to this
            // MELMETRO name.
            context.Operations.Register("MELMETRO.TESTADOOPS.LISTROWS", typeof(ListRowsOperation));
            // Every pushed row is added to the given list.
            context.SetSink(rows.Add);
            return context;
        }

        [Fact]
        public void SetCallAndPushHandTheOperationRowsOn()
        {
            // Attribute names are case-insensitive, so out.name reads the Name output. def('')
            // turns the never-set Missing into nothing, and def(' (new)') supplies the suffix
            // because Note is never set. Unquoted attribute values such as output=out are
            // accepted.
            ScriptDocument script = ScriptDocument.Parse("SYS_ROWS.RSD",
                "<rsb:script " + Ns + ">" +
                "  <rsb:info title=\"sys_rows\" desc=\"Rows of a table.\">" +
                "    <attr name=\"Name\" xs:type=\"string\" key=\"true\" desc=\"The row name.\"/>" +
                "    <input name=\"TableName\" default=\"Items\"/>" +
                "  </rsb:info>" +
                "  <rsb:set attr=\"global.TableName\" value=\"[_input.TableName]\" />" +
                "  <rsb:call op=\"testadoListRows\" in=\"global\" output=out>" +
                "    <rsb:set attr=out.Label value=\"[out.Table]/[out.name][out.Missing | def('')][out.Note | def(' (new)')]\"/>" +
                "    <rsb:push item=out />" +
                "  </rsb:call>" +
                "</rsb:script>");
            List<ScriptItem> rows = new List<ScriptItem>();
            PartContext context = NewContext(rows);

            script.Run(context);

            Assert.Equal("Name", script.Info.Attrs[0].Name);
            Assert.Equal("true", script.Info.Attrs[0].Get("key"));
            Assert.Equal(2, rows.Count);
            Assert.IsType<PartItem>(rows[0]);
            Assert.Equal("Items/alpha (new)", rows[0].GetAttr("Label"));
            // The lower-case "label" finds the Label attribute.
            Assert.Equal("Items/beta (new)", rows[1].GetAttr("label"));

            rows.Clear();
            // The parsed script runs again with Users as its input, so it gives one row, ann.
            context.GetInputItem().SetAttr("TableName", "Users");
            script.Run(context);

            Assert.Single(rows);
            Assert.Equal("Users/ann (new)", rows[0].GetAttr("Label"));
        }

        [Fact]
        public void MethodBlocksCheckAndEnumWorkOnMultiValuedInputs()
        {
            ScriptDocument script = ScriptDocument.Parse("UPLOAD.RSB",
                "<api:script xmlns:api=\"http://apiscript.com/ns?v1\">" +
                "  <api:script method=\"GET\">" +
                "    <api:check attr=_input.MetadataName#1 >" +
                "      <api:enum attr=_input.MetadataName>" +
                "        <api:set item=globalin attr=MetadataName#[_index] value=[_value] />" +
                "      </api:enum>" +
                "    </api:check>" +
                "    <api:check attr=_input.Missing><api:set attr=globalin.Missing value=set/></api:check>" +
                "    <api:push item=globalin />" +
                "  </api:script>" +
                "  <api:script method=\"POST\"><api:push item=_input /></api:script>" +
                "</api:script>");
            List<ScriptItem> rows = new List<ScriptItem>();
            PartContext context = NewContext(rows);
            // AppendAttr adds a second value rather than replacing the first.
            context.GetInputItem().AppendAttr("MetadataName", "Title");
            context.GetInputItem().AppendAttr("MetadataName", "Owner");

            script.Run(context);

            Assert.Single(rows);
            Assert.Equal(2, rows[0].GetAttrCount("MetadataName"));
            Assert.Equal("Owner", rows[0].GetAttr("MetadataName#2"));
            // The check on the absent Missing skipped its body.
            Assert.Null(rows[0].GetAttr("Missing"));
        }

        [Fact]
        public void SettingNameHashAddsAValueThatEnumAndIndexRead()
        {
            ScriptDocument script = ScriptDocument.Parse("HEADERS.RSB",
                "<rsb:script " + Ns + ">" +
                "  <rsb:set attr=\"out.Header#\" value=\"Accept\"/>" +
                "  <rsb:set attr=\"out.Header#\" value=\"Cookie\"/>" +
                "  <rsb:enum attr=\"out.Header\"><rsb:set attr=\"out.Seen#\" value=\"[_index]:[_value]\"/></rsb:enum>" +
                "  <rsb:set attr=\"out.Second\" value=\"[out.Header#2]\"/>" +
                "  <rsb:push item=\"out\"/>" +
                "</rsb:script>");
            List<ScriptItem> rows = new List<ScriptItem>();

            script.Run(NewContext(rows));

            // Header# appends a value each time; ListAttrs names each attribute once, in the order
            // first set, and GetAttr without a position returns the first value.
            Assert.Equal(new[] { "Header", "Seen", "Second" }, rows[0].ListAttrs());
            Assert.Equal("Accept", rows[0].GetAttr("Header"));
            Assert.Equal("Cookie", rows[0].GetAttr("Second"));
            Assert.Equal(2, rows[0].GetAttrCount("Seen"));
            // _index counts from 1 while GetAttr's position counts from 0, so position 1 holds the
            // second value, "2:Cookie".
            Assert.Equal("2:Cookie", rows[0].GetAttr("Seen", 1));
        }

        /// <summary>
        /// Describes one object: its relationships as parallel comma-separated lists, its
        /// properties under the prefixes sps: and properties:.
        /// </summary>
        internal class DescribeOperation : IPartOperation
        {
            public void Exec(PartContext context)
            {
                // Two objects, each with two relationships and one property.
                for (int i = 0; i < 2; i++)
                {
                    context.SetOutput("sps:tablename", "Account" + i);
                    context.SetOutput("sps:relationshipnames", "Owner,Parent");
                    context.SetOutput("sps:childtables", "User,Account");
                    context.SetOutput("sps:properties:Id", "A" + i);
                    context.PushItem();
                }
            }
        }

        [Fact]
        public void RowKeywordsShapeTheRowsOfACall()
        {
            // ignoreprefix strips sps: so out.childtables reads sps:childtables. The map copies
            // only attributes under properties:, with that prefix removed. rsb:first limits the
            // relationship rows to the first object.
            ScriptDocument script = ScriptDocument.Parse("RELATIONSHIPS.RSD",
                "<rsb:script " + Ns + ">" +
                "  <rsb:call op=\"testadoDescribe\" output=\"out\" ignoreprefix=\"sps\">" +
                "    <rsb:first>" +
                "      <rsb:enum list=\"[out.childtables]\" separator=\",\">" +
                "        <rsb:set attr=\"temp.childtables#[_index]\" value=\"[_value]\"/>" +
                "      </rsb:enum>" +
                "      <rsb:enum list=\"[out.relationshipnames]\" separator=\",\">" +
                "        <rsb:set attr=\"myout.RelationshipName\" value=\"[_value]\"/>" +
                "        <rsb:set attr=\"myout.childsobject\" value=\"[temp.childtables#[_index]]\"/>" +
                "        <rsb:set attr=\"myout.parentobject\" value=\"[out.tablename]\"/>" +
                "        <rsb:push item=\"myout\"/>" +
                "      </rsb:enum>" +
                "    </rsb:first>" +
                "    <rsb:map from=\"out\" to=\"data\" map=\"* = properties:*\"/>" +
                "    <rsb:push item=data />" +
                "  </rsb:call>" +
                "</rsb:script>");
            List<ScriptItem> rows = new List<ScriptItem>();
            PartContext context = NewContext(rows);
            context.Operations.Register("MELMETRO.TESTADOOPS.DESCRIBE", typeof(DescribeOperation));

            script.Run(context);

            // Four rows: two relationship rows from the first object only, then one data row per
            // object.
            Assert.Equal(4, rows.Count);
            Assert.Equal("Owner", rows[0].GetAttr("RelationshipName"));
            Assert.Equal("User", rows[0].GetAttr("childsobject"));
            Assert.Equal("Account0", rows[0].GetAttr("parentobject"));
            Assert.Equal("Account", rows[1].GetAttr("childsobject"));
            Assert.Equal(new[] { "Id" }, rows[2].ListAttrs());
            Assert.Equal("A0", rows[2].GetAttr("Id"));
            Assert.Equal("A1", rows[3].GetAttr("Id"));
        }

        [Fact]
        public void ErrorsCarryTheScriptName()
        {
            List<ScriptItem> rows = new List<ScriptItem>();
            PartContext context = NewContext(rows);
            ScriptDocument unknown = ScriptDocument.Parse("SYS_CONNECT.RSD",
                "<rsb:script " + Ns + "><rsb:call op=\"testadoTestConnection\"><rsb:push/></rsb:call></rsb:script>");

            // An operation name that resolves to nothing fails at run time, and the error carries
            // the script name.
            ScriptException error = Assert.Throws<ScriptException>(() => unknown.Run(context));
            Assert.Equal("SYS_CONNECT.RSD", error.ScriptName);
            Assert.Contains("testadoTestConnection", error.Message);

            ScriptDocument thrower = ScriptDocument.Parse("SYS_DATA.RSD",
                "<api:script xmlns:api=\"http://apiscript.com/ns?v1\">" +
                "  <api:script method=\"GET\"><api:push op=\"testadoListRows\" input=\"_input\"/></api:script>" +
                "  <api:script method=\"POST\"><api:throw code=\"500\" desc=\"Inserts are not supported.\" /></api:script>" +
                "</api:script>");
            // POST selects the block that throws, so nothing is pushed.
            context.Method = "POST";

            error = Assert.Throws<ScriptException>(() => thrower.Run(context));
            Assert.Equal("SYS_DATA.RSD", error.ScriptName);
            Assert.Equal("500", error.Code);
            Assert.Equal("Inserts are not supported.", error.Description);
            Assert.Empty(rows);

            // Malformed XML fails already in Parse, and that error also carries the script name.
            error = Assert.Throws<ScriptException>(() => ScriptDocument.Parse("BROKEN.RSB", "<rsb:script " + Ns + "><rsb:set attr=a value=b>"));
            Assert.Equal("BROKEN.RSB", error.ScriptName);
        }

        /// <summary>
        /// Pushes rows 1..Count, noting in Pushed how far it has gone; Finished is set only when
        /// the loop runs to its end.
        /// </summary>
        internal class CountingOperation : IPartOperation
        {
            /// <summary>
            /// Static so the test can watch how far the operation has run; the test resets both
            /// fields before each use.
            /// </summary>
            public static int Pushed;
            public static bool Finished;

            public void Exec(PartContext context)
            {
                for (int i = 1; i <= 3; i++)
                {
                    context.SetOutput("N", i.ToString());
                    // Interlocked publishes the count to the test thread before the row is pushed.
                    Interlocked.Exchange(ref Pushed, i);
                    context.PushItem();
                }
                Finished = true;
            }
        }

        [Fact]
        public void AStreamHandsRowsOnAsTheyAreReadAndStopEndsTheScript()
        {
            ScriptDocument script = ScriptDocument.Parse("COUNT.RSD",
                "<rsb:script " + Ns + "><rsb:call op=\"testadoCount\" output=\"out\"><rsb:push item=\"out\"/></rsb:call></rsb:script>");
            PartContext context = NewContext(new List<ScriptItem>());
            context.Operations.Register("MELMETRO.TESTADOOPS.COUNT", typeof(CountingOperation));
            CountingOperation.Pushed = 0;
            CountingOperation.Finished = false;

            // After 50 ms Pushed is still 0, so nothing runs before the first Next; each Next lets
            // exactly one more row be pushed.
            ScriptRowStream stream = new ScriptRowStream(script, context);
            Thread.Sleep(50);
            Assert.Equal(0, CountingOperation.Pushed);
            Assert.Equal("1", stream.Next().GetAttr("N"));
            Assert.Equal(1, CountingOperation.Pushed);
            Assert.Equal("2", stream.Next().GetAttr("N"));
            // Stop ends the script mid-loop, so Finished stays false and Next returns null
            // afterwards.
            stream.Stop();
            Assert.Equal(2, CountingOperation.Pushed);
            Assert.False(CountingOperation.Finished);
            Assert.Null(stream.Next());

            // A fresh context runs the script again from the start; read to the end, it gives all
            // three rows and Finished is set.
            PartContext fresh = NewContext(new List<ScriptItem>());
            fresh.Operations.Register("MELMETRO.TESTADOOPS.COUNT", typeof(CountingOperation));
            ScriptRowStream all = new ScriptRowStream(script, fresh);
            int count = 0;
            while (all.Next() != null)
            {
                count++;
            }
            Assert.Equal(3, count);
            Assert.True(CountingOperation.Finished);

            ScriptDocument unknown = ScriptDocument.Parse("SYS_CONNECT.RSD",
                "<rsb:script " + Ns + "><rsb:push op=\"testadoMissing\"/></rsb:script>");
            ScriptRowStream failing = new ScriptRowStream(unknown, NewContext(new List<ScriptItem>()));
            // The script's error reaches the caller through Next, carrying the script name, and
            // the stream yields null afterwards.
            ScriptException error = Assert.Throws<ScriptException>(() => failing.Next());
            Assert.Equal("SYS_CONNECT.RSD", error.ScriptName);
            Assert.Null(failing.Next());
        }

        [Fact]
        public void InfoModePushesTheInfoBlockAndRunsNothingElse()
        {
            ScriptDocument script = ScriptDocument.Parse("TASKS.RSD",
                "<rsb:script " + Ns + ">" +
                "  <rsb:info title=\"Tasks\" desc=\"The tasks.\" other:version=\"2\">" +
                "    <attr name=\"Id\" xs:type=\"int\" key=\"true\" readonly=\"true\" desc=\"The id.\" other:filterable=\"true\"/>" +
                "    <attr name=\"Title\" columnsize=\"255\"/>" +
                "    <input name=\"Project\" required=\"true\" default=\"p1\"/>" +
                "    <output name=\"Count\" xs:type=\"int\"/>" +
                "  </rsb:info>" +
                "  <rsb:script method=\"GET\"><rsb:push op=\"testadoMissing\"/></rsb:script>" +
                "  <rsb:script method=\"post\"><rsb:throw code=\"500\" desc=\"no\"/></rsb:script>" +
                "</rsb:script>");
            PartContext context = NewContext(new List<ScriptItem>());
            ScriptItem input = new ScriptItem();
            // An @info input makes Query describe the script instead of running it.
            input.SetAttr("@info", "");

            PartItem[] rows = context.Query(script, input);

            // Five rows: the summary, two data attrs, one input and one output. Neither method
            // block runs, or the GET block's unknown operation or the POST block's throw would
            // fail the query.
            Assert.Equal(5, rows.Length);
            Assert.Equal("SUMMARY", rows[0].GetAttr("info:type"));
            Assert.Equal("Tasks", rows[0].GetAttr("info:title"));
            Assert.Equal("The tasks.", rows[0].GetAttr("info:description"));
            // Methods are listed upper-case in document order, so "post" reports as POST.
            Assert.Equal("GET,POST", rows[0].GetAttr("info:methods"));
            // Attributes under other prefixes pass through under their own names.
            Assert.Equal("2", rows[0].GetAttr("other:version"));
            Assert.Equal(new[] { "data", "data", "input", "output" }, new[] { rows[1], rows[2], rows[3], rows[4] }.Select(r => r.GetAttr("info:type")));
            Assert.Equal("Id", rows[1].GetAttr("info:name"));
            Assert.Equal("int", rows[1].GetAttr("info:datatype"));
            Assert.Equal("true", rows[1].GetAttr("info:iskey"));
            Assert.Equal("true", rows[1].GetAttr("info:isreadonly"));
            Assert.Equal("The id.", rows[1].GetAttr("info:description"));
            Assert.Equal("true", rows[1].GetAttr("other:filterable"));
            // An attr without xs:type reports string.
            Assert.Equal("string", rows[2].GetAttr("info:datatype"));
            Assert.Equal("255", rows[2].GetAttr("info:columnsize"));
            Assert.Equal("p1", rows[3].GetAttr("info:default"));
            Assert.Equal("true", rows[3].GetAttr("info:required"));
        }

        [Fact]
        public void SetcTakesTheTextInsideItAsWritten()
        {
            // setc takes its content as text: the &amp; entity becomes &, CDATA is kept as
            // written, and brackets inside are not evaluated, so [x] stays literal.
            ScriptDocument script = ScriptDocument.Parse("BODY.RSD",
                "<api:script xmlns:api=\"http://apiscript.com/ns?v1\">" +
                "  <api:setc attr=\"data\">{\"ids\": [1, 2], \"name\": \"a &amp; b\"}</api:setc>" +
                "  <api:setc attr=\"out.xml\"><![CDATA[<q>[x]</q>]]></api:setc>" +
                "  <api:set attr=\"out.data\" value=\"[data]\"/>" +
                "  <api:push item=\"out\"/>" +
                "</api:script>");
            List<ScriptItem> rows = new List<ScriptItem>();

            script.Run(NewContext(rows));

            Assert.Equal("{\"ids\": [1, 2], \"name\": \"a & b\"}", rows[0].GetAttr("data"));
            Assert.Equal("<q>[x]</q>", rows[0].GetAttr("xml"));
        }
    }
}
