/*
 * Parses a worksheet comments part through element callbacks, keeps the comments keyed by packed
 * row and column, and writes them back as comments XML and VML shapes. A state field tracks the
 * parser's position: 0 outside any list, 1 inside authors, 2 inside commentList, 3 inside extLst
 * and 4 inside a run. Authors must be read before comments, because each comment looks up its
 * author by index when it starts. Row and column edits rebuild the map, since the keys change with
 * the positions, and each finished comment is reported to the owning worksheet.
 */
using System;

namespace ConnectorMetadata
{
    // comments part
    internal class CommentsReader : XmlHandlerBase
    {
        /// <summary>
        /// Author names in document order; a comment's authorId is an index into this list.
        /// </summary>
        private ObjectList authors;
        private Comment cur_comment;
        private TextRun cur_run;
        private string unknownElements;
        /// <summary>
        /// Keyed by CellReferenceHelper.PackKey(row, column), so callers of HasComment,
        /// GetCommentText and the other lookups must build keys the same way.
        /// </summary>
        private CommentMap<long, Comment> comments;
        /// <summary>
        /// Worksheet that is told about each comment cell as it is read.
        /// </summary>
        private Worksheet parent;

        private int state = 0;

        public CommentsReader(Worksheet s)
        {
            parent = s;
            state = 0;
            this.authors = new ObjectList();
            this.comments = new CommentMap<long, Comment>();
        }

        /// <summary>
        /// Clears parsed authors, comments and captured XML so a fresh parse can start; the
        /// worksheet link is kept.
        /// </summary>
        public void Reset()
        {
            state = 0;
            this.authors.Clear();
            this.comments.Clear();
            cur_comment = null;
            unknownElements = null;           
        }

        public int GetCommentCount()
        {
            return this.comments.Count();
        }

        public bool HasComment(long expression)
        {
            return this.comments.ContainsKey(expression);
        }

        public void RemoveComment(long expression)
        {
            // A key with no comment is ignored.
            bool a = !this.comments.ContainsKey(expression);
            if (!a)
            {
                this.comments.Remove(expression);
            }
        }

        /// <summary>
        /// Returns an empty string when no comment is stored at the key.
        /// </summary>
        public string GetCommentText(long expression)
        {
            string c;
            bool a = !this.comments.ContainsKey(expression);
            if (!a)
            {
                Comment b = this.comments.Get(expression);
                c = b.GetText();
            }
            else
            {
                c = "";
            }
            return c;
        }

        /// <summary>
        /// Attaches a VML shape to the comment at the key, if there is one; later shifts and
        /// BuildVmlDrawing then use that shape.
        /// </summary>
        public void SetShapeListener(long expression, VmlDrawing.VmlShape shape)
        {
            bool a = !this.comments.ContainsKey(expression);
            if (!a)
            {
                this.comments.Get(expression).SetShapeListener(shape);
            }
        }

        /// <summary>
        /// With no comments the result is an empty string, so no comments element is written at
        /// all. Authors are written in their stored order, which keeps each authorId pointing at
        /// the same name. Captured extLst XML goes after the comment list.
        /// </summary>
        public string ToXml()
        {
            DelimitedBuilder string_builder = new DelimitedBuilder();
            bool node_is_super_node;
            node_is_super_node = this.comments.Count() > 0;
            if(node_is_super_node)
            {
                string_builder.Append("<comments xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\">");
                string_builder.Append("<authors>");
                for (int i = 0; i < this.authors.Count(); ++i)
                {
                    string_builder.Append(CellReferenceHelper.Format("<author>{0}</author>", new string[] { this.authors.Get(i).ToString() }));
                }
                string_builder.Append("</authors>");
                string_builder.Append("<commentList>");
                foreach(Comment comment in this.comments.GetValues())
                {
                    string_builder.Append(comment.ToXml());
                }
                string_builder.Append("</commentList>");
                if(!ConnectionUtils.IsNullOrEmpty(unknownElements))
                {
                    string_builder.Append(unknownElements);
                }
                string_builder.Append("</comments>");
            }
                
            return string_builder.ToString();
        }

        /// <summary>
        /// Concatenates each comment's VML; the result is empty when there are no comments.
        /// </summary>
        public string BuildVmlDrawing()
        {
            DelimitedBuilder string_builder = new DelimitedBuilder();
            foreach(Comment comment in this.comments.GetValues())
            {
                string_builder.Append(comment.ToVml());
            }

            return string_builder.ToString();
        }


        /// <summary>
        /// Does nothing when argJ is zero or negative or when there are no comments. Otherwise each
        /// comment is shifted and put into a new map under a fresh key, because a moved comment's
        /// old key no longer matches its cell.
        /// </summary>
        public  void InsertColumns(int argI, int argJ)
        {
            bool condition = argJ > 0 && this.comments.Count() > 0;
            if (condition == false)
            {
            }
            else
            {
                CommentMap<long, Comment> new_comments = new CommentMap<long, Comment>();
                foreach (Comment comment in this.comments.GetValues())
                {
                    comment.ShiftColumn(argI, argJ);
                    new_comments.Put(CellReferenceHelper.PackKey(comment.GetRow(), comment.GetColumn()), comment);
                }
                this.comments = new_comments;
            }
        }
        /// <summary>
        /// Comments in columns argI through argI + argJ - 1 are dropped, and the rest move left by
        /// argJ if they sat after that span. For DeleteColumns(3, 2), comments in columns 3 and 4
        /// are removed, column 6 becomes 4 and column 1 stays.
        /// </summary>
        public void DeleteColumns(int argI, int argJ)
        {
            bool condition = argJ > 0 && this.comments.Count() > 0;
            if (condition == false)
            {
            }
            else
            {
                CommentMap<long, Comment> new_comments = new CommentMap<long, Comment>();
                foreach (Comment comment in this.comments.GetValues())
                {

                    condition = comment.GetColumn() >= argI && comment.GetColumn() < argI + argJ;
                    if (condition)
                    {
                    }
                    else
                    {
                        comment.ShiftColumn(argI, -argJ);
                        new_comments.Put(CellReferenceHelper.PackKey(comment.GetRow(), comment.GetColumn()), comment);
                    }
                }

                this.comments = new_comments;
            }
        }

        /// <summary>
        /// Row counterpart of InsertColumns, with the same guard and re-keying.
        /// </summary>
        public  void InsertRows(int argI, int argJ)
        {
            bool condition = argJ > 0 && this.comments.Count() > 0;
            if (condition == false)
            {
            }
            else
            {
                CommentMap<long, Comment> new_comments = new CommentMap<long, Comment>();
                foreach (Comment comment in this.comments.GetValues())
                {
                    comment.ShiftRow(argI, argJ);
                    new_comments.Put(CellReferenceHelper.PackKey(comment.GetRow(), comment.GetColumn()), comment);
                }
                this.comments = new_comments;
            }
        }
        /// <summary>
        /// Row counterpart of DeleteColumns: rows argI through argI + argJ - 1 lose their comments,
        /// and later rows move up by argJ.
        /// </summary>
        public void DeleteRows(int argI, int argJ)
        {
            bool condition = argJ > 0 && this.comments.Count() > 0;
            if (condition == false)
            {
            }
            else
            {
                CommentMap<long, Comment> new_comments = new CommentMap<long, Comment>();
                foreach (Comment comment in this.comments.GetValues())
                {
                    int rowIndex = comment.GetRow();
                    condition = rowIndex >= argI && rowIndex < argI + argJ;
                    if (!condition)
                    {
                        comment.ShiftRow(argI, -argJ);
                        new_comments.Put(CellReferenceHelper.PackKey(comment.GetRow(), comment.GetColumn()), comment);

                    }
                }

                this.comments = new_comments;
            }
        }
        /// <summary>
        /// Moves the state on container elements and creates the comment and run objects. The
        /// comment, r and commentPr elements only count inside commentList, and rPr only counts
        /// inside a run, so same-named elements elsewhere are skipped.
        /// </summary>
        protected internal override void OnStartElement(string xmlns_uri, string localname, string qname, bool EMPTY_ELEMENT)
        {
            bool condition = localname.Equals("authors");
            if (condition)
            {
                this.state = 1;
            }
            else
            {
                condition = localname.Equals("commentList");
                if (condition)
                {
                    this.state = 2;
                }
                else
                {
                    condition = localname.Equals("extLst");
                    if(condition) 
                    {
                        this.state = 3;
                        // Captures the whole extension list as raw XML; OnEndElement stores it as
                        // trailing XML for the comments part.
                        base.StartCapture();
                    } else
                    {
                        condition = localname.Equals("comment") && (this.state == 2);
                        if(condition)
                        {
                            this.cur_comment = new Comment();
                            try
                            {
                                // 0 is passed as the fallback value to the conversion, and any
                                // exception the conversion throws is wrapped in a ParseException.
                                this.cur_comment.SetAuthorId(ConnectionUtils.ToInt32(GetAttribute("authorId"), 0));
                            }
                            catch(Exception e)
                            {
                                throw new ParseException(e);
                            }
                            this.cur_comment.SetCellRef(GetAttribute("ref"));

                            this.cur_comment.SetShapeId(GetAttribute("shapeId"));
                            // The prefix is the author's name followed by a colon, so author X
                            // gives "X:". It is used when a run ends to recognise the lead run,
                            // and the author list must already hold this index.
                            this.cur_comment.SetAuthorPrefix(this.authors.Get(this.cur_comment.GetAuthorId()) + ":");
                        }
                        else
                        {
                            condition = localname.Equals("r") && (this.state == 2);
                            if (condition)
                            {
                                // State 4 marks being inside a run; the run's end element returns
                                // the state to 2.
                                this.state = 4;
                                this.cur_run = new TextRun();
                            }
                            else
                            {
                                condition = localname.Equals("rPr") && (this.state == 4);
                                if (condition)
                                {
                                    // Captures the run's formatting XML as written; it is stored
                                    // on the run when rPr ends.
                                    base.StartCapture();
                                }
                                else
                                {
                                    condition = localname.Equals("commentPr") && (this.state == 2);
                                    if(condition)
                                    {
                                        // Captures commentPr as raw XML; it is attached to the
                                        // comment as trailing XML when the element closes.
                                        base.StartCapture();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Completes what OnStartElement began: stores authors and finished comments, closes
        /// captures and returns the state to its container level.
        /// </summary>
        protected internal override void OnEndElement(string xmlns_uri, string localname, string qname, bool EMPTY_ELEMENT)
        {
            bool condition = localname.Equals("authors");
            if (condition)
            {
                this.state = 0;
            }
            else
            {
                condition = localname.Equals("commentList");
                if (condition)
                {
                    this.state = 0;
                }
                else
                {
                    condition = localname.Equals("extLst");
                    if(condition)
                    {
                        this.unknownElements = base.EndCapture();
                        this.state = 0;
                    } else
                    {
                        condition = localname.Equals("author") && (this.state == 1);
                        if (condition)
                        {
                            // The position of each author in this list becomes the authorId that
                            // comments refer to.
                            this.authors.Add(GetText());
                        }
                        else
                        {
                            condition = localname.Equals("comment") && (this.state == 2);
                            if (condition)
                            {
                                // Stores the comment under its parsed position and tells the
                                // worksheet that the cell carries a comment.
                                long cell_compound_key = CellReferenceHelper.PackKey(this.cur_comment.GetRow(), this.cur_comment.GetColumn());
                                this.comments.Put(cell_compound_key, this.cur_comment);
                                this.parent.MarkCommentCell(this.cur_comment.GetRow(), this.cur_comment.GetColumn());
                            }
                            else
                            {
                                condition = localname.Equals("commentPr") && (this.state == 2);
                                if(condition)
                                {
                                    this.cur_comment.SetTrailingXml(base.EndCapture());
                                } else
                                {
                                    condition = localname.Equals("r") && (this.state == 4);
                                    if (condition)
                                    {
                                        // A first run whose text is exactly the author prefix
                                        // becomes the lead run, so GetText leaves the author name
                                        // out while ToXml still writes it. Any later run, or a
                                        // first run with other text, is stored as an ordinary run.
                                        condition = this.cur_comment.RunCount() == 0 && this.cur_comment.GetAuthorPrefix().Equals(this.cur_run.Text);
                                        if (condition)
                                        {
                                            this.cur_comment.SetLeadRun(this.cur_run);
                                        }
                                        else
                                        {
                                            this.cur_comment.AddRun(this.cur_run);
                                        }
                                        this.state = 2;
                                    }
                                    else
                                    {
                                        condition = localname.Equals("t") && (this.state == 4 || this.state == 2);
                                        if (condition)
                                        {
                                            // A t directly under text, with no run around it, is
                                            // kept as a plain run on the comment.
                                            if (this.state == 2)
                                            {
                                                this.cur_run = new TextRun();
                                                this.cur_comment.AddRun(this.cur_run);
                                            }
                                            // GetText here is the handler's collected element
                                            // text, not Comment.GetText.
                                            this.cur_run.Text = GetText();
                                        }
                                        else
                                        {
                                            condition = localname.Equals("rPr") && (this.state == 4);
                                            if (condition)
                                            {
                                                // This rPr XML is later written back verbatim by
                                                // TextRun.ToXml.
                                                this.cur_run.RunProperties = base.EndCapture();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
