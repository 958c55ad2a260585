/*
 * Holds one piece of comment text plus optional raw run-properties XML. ToXml wraps the text in r
 * and t elements and writes the properties before t only when they are non-empty.
 */
namespace ConnectorMetadata
{
    internal sealed class  TextRun
    {
        internal string Text = "";
        internal string RunProperties = "";

        public string ToXml()
        {
            DelimitedBuilder string_builder = new DelimitedBuilder();
            string_builder.Append("<r>");
            bool condition = !ConnectionUtils.IsNullOrEmpty(RunProperties);
            if(condition)
            {
                string_builder.Append(RunProperties);
            }
            string_builder.Append("<t>");
            string_builder.Append(Text);
            string_builder.Append("</t>");
            string_builder.Append("</r>");
            string content = string_builder.ToString();
            return content;
        }
    }
}
