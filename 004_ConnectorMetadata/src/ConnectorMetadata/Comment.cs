/*
 * Holds one cell comment (author index, cell position, optional shape id, text runs and any
 * trailing XML) and writes it back both as a comment element and as a VML note shape. The position
 * is parsed from a cell reference into row and column. The shift methods move that position and
 * pass the same shift to an attached shape, so both outputs follow row and column edits. An
 * optional lead run, kept apart from the other runs, is written first in the XML but left out of
 * the plain text.
 */
using System;

namespace ConnectorMetadata
{
    internal sealed class Comment
    {
        private string  cell_reference;
       
        private int     author_key;
        private string  compatible_numeric_Id;
        private string  unknownElements;
        private int     cell_row;
        private int     cell_col;
        private ObjectList textRuns;
        private string  display_name;
        /// <summary>
        /// Run that holds the author prefix, set through SetLeadRun; ToXml writes it before the
        /// other runs, and it stays null when the comment has no such run.
        /// </summary>
        private TextRun default_format;
        /// <summary>
        /// When set, ToVml returns this shape's XML instead of the built-in note markup, and row
        /// and column shifts are passed on to it.
        /// </summary>
        private VmlDrawing.VmlShape shape;
        public Comment()
        {
            textRuns = new ObjectList();
        }

        /// <summary>
        /// Appends the Text of each run in list order; the lead run is not in the list, so an
        /// author prefix stored there is left out of the result.
        /// </summary>
        public string GetText()
        {
            DelimitedBuilder string_builder = new DelimitedBuilder();
            int index = 0;
            while(index < textRuns.Count())
            {
                TextRun text_format = (TextRun) textRuns.Get(index);
                string_builder.Append(text_format.Text);

                index++;
            }
            return string_builder.ToString();
        }

        public int GetAuthorId()
        {
            return this.author_key;
        }

        public int GetColumn()
        {
            return this.cell_col;
        }

        public int GetRow()
        {
            return this.cell_row;
        }

        public String GetAuthorPrefix()
        {
            return display_name;
        }

        public void SetCellRef(String argReference)
        {
            this.cell_reference = argReference;
            // The key is decoded with the column in its low 32 bits and the row in its high 32
            // bits; a key of (5 << 32) | 2 gives row 5 and column 2.
            long long_val = CellReferenceHelper.ReferenceKey(argReference);
            this.cell_col = (int) long_val;
            this.cell_row = (int) ((long_val >> 32) & 0xFFFFFFFFL);

        }
        public void SetAuthorId(int argRef)
        {
            this.author_key = argRef;
        }
        public void SetShapeId(string argRef)
        {
            this.compatible_numeric_Id = argRef;
        }
        public void SetTrailingXml(string unknown)
        {
            this.unknownElements = unknown;
        }

        public void SetAuthorPrefix(string argVal)
        {
            display_name = argVal;
        }

        public void SetLeadRun(TextRun text)
        {
            this.default_format = text;
        }

        public void SetShapeListener(VmlDrawing.VmlShape a)
        {
            this.shape = a;
        }

        /// <summary>
        /// Moves the comment by argJ columns only when it sits at or after column argI, and a
        /// negative argJ moves it left. For column 5, ShiftColumn(3, 2) gives 7 and ShiftColumn(6,
        /// 2) leaves it at 5. The shape gets the same call whether or not the comment moved.
        /// </summary>
        public void ShiftColumn(int argI, int argJ)
        {
            if (argI <= this.cell_col)
            {
                this.cell_col += argJ;
            }
            if (this.shape != null)
            {
                this.shape.ShiftColumn(argI, argJ);
            }
        }

        /// <summary>
        /// Row version of ShiftColumn, with the same at-or-after rule.
        /// </summary>
        public void ShiftRow(int argI, int argJ)
        {
            if (argI <= this.cell_row)
            {
                this.cell_row += argJ;
            }
            if (this.shape != null)
            {
                this.shape.ShiftRow(argI, argJ);
            }
        }

        public void AddRun(TextRun s)
        {
            this.textRuns.Add(s);
        }
        public int RunCount()
        {
            return this.textRuns.Count();
        }
        /// <summary>
        /// The ref attribute is rebuilt from the current row and column rather than from the stored
        /// reference string, so shifts appear in the output. Inside text, the lead run comes first,
        /// then the runs in order, and captured trailing XML follows the text element.
        /// </summary>
        public string ToXml()
        {
            DelimitedBuilder string_builder = new DelimitedBuilder();

            string_builder.Append(CellReferenceHelper.Format("<comment authorId=\"{0}\"", new string[] { CellReferenceHelper.FormatNumber(this.author_key) }));
            // shapeId is written only when a non-empty value was read.
            if(!ConnectionUtils.IsNullOrEmpty(this.compatible_numeric_Id))
                string_builder.Append(CellReferenceHelper.Format(" shapeId=\"{0}\"", new string[] { this.compatible_numeric_Id }));

            string_builder.Append(CellReferenceHelper.Format(" ref=\"{0}\">", new string[] { CellReferenceHelper.ZeroBasedReference(this.cell_row, this.cell_col) }));
            string_builder.Append("<text>");

            if(this.default_format != null)
                string_builder.Append(this.default_format.ToXml());

            int index = 0;
            while(index < textRuns.Count())
            {
                TextRun text_format = (TextRun) textRuns.Get(index);
                string_builder.Append(text_format.ToXml());

                index++;
            }
            string_builder.Append("</text>");

            if(!ConnectionUtils.IsNullOrEmpty(this.unknownElements))
                string_builder.Append(this.unknownElements);

            string_builder.Append("</comment>");

            return string_builder.ToString();
        }

        /// <summary>
        /// Without an attached shape it writes a fixed hidden note shape whose ClientData carries
        /// this comment's row and column. With a shape, the shape's own XML is returned unchanged.
        /// </summary>
        public string ToVml()
        {
            string content;
            if(shape == null)
            {
                DelimitedBuilder string_builder = new DelimitedBuilder();

                string_builder.Append(" </v:shape><v:shape id=\"_x0000_s1032\" type=\"#_x0000_t202\" style='position:absolute;\n"
                    + "  margin-left:107.25pt;margin-top:97.5pt;width:108pt;height:59.25pt;z-index:3;\n"
                    + "  visibility:hidden' fillcolor=\"#ffffe1\" o:insetmode=\"auto\">");

                string_builder.Append("<x:ClientData ObjectType=\"Note\">");

                string_builder.Append("<x:Row>").Append(this.cell_row).Append("</x:Row>");
                string_builder.Append("<x:Column>").Append(this.cell_col).Append("</x:Column>");


                string_builder.Append("</x:ClientData>");
                string_builder.Append("</v:shape>");
                content = string_builder.ToString();
            } else
            {
                content = shape.GetXml();
            }
            return content;
        }

    }
}
