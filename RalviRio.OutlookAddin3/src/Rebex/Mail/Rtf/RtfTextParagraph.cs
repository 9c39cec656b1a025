/*
 * A paragraph node in the RTF model tree that holds text runs and handles paragraph-level control
 * words. These cover table start and row/cell boundaries, alignment, paragraph reset, and space
 * before and after. Alignment and table flags are written both to the model's current paragraph
 * formatting and to this paragraph, so later paragraphs inherit them. A control word handled here
 * either ends processing or is also passed on to the base class. Anything the base does not take
 * is sent to the last child node, so character-level words reach the current text run. Optimize
 * then merges neighbouring runs that share the same formatting.
 */
namespace Rebex.Mail.Rtf
{
    /// <summary>
    /// RTF paragraph with <see cref="T:Rebex.Mail.Rtf.RtfText" />.
    /// </summary>
    internal class RtfTextParagraph : RtfParagraph
    {
        /// <summary>
        /// Gets the html tag.
        /// </summary>
        public override string HtmlTag
        {
            // The root paragraph, with no Parent, renders as body. Any nested paragraph renders as
            // a div.
            get
            {
                return Parent != null ? "div" : "body";
            }
        }

        public override bool EnableInnerDelimiter
        {
            // Inner delimiters are enabled only for the root body paragraph.
            get { return HtmlTag != "div"; }
        }

        /// <summary>
        /// Gets the text formatting.
        /// </summary>
        /// <value>The text formatting.</value>
        public RtfTextParagraphFormatting TextFormatting
        {
            // The constructor and the "pard" reset both supply an RtfTextParagraphFormatting, so
            // this cast matches what they store.
            get { return (RtfTextParagraphFormatting)Formatting; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RtfTextParagraph" /> class.
        /// </summary>
        /// <param name="model">Parent <see cref="RtfModel" />.</param>
        /// <param name="formatting">Paragraph formatting.</param>
        public RtfTextParagraph(RtfModel model, RtfTextParagraphFormatting formatting)
            : base(model, formatting)
        {
            // add universal line to every paragraph (prevent bugs with format which allows empty paragraph and header)
            AddNode(new RtfText(string.Empty, model, model.CurrentTextFormatting));
        }

        /// <summary>
        /// Gets the last text paragraph.
        /// </summary>
        /// <returns>Last text paragraph in scheme.</returns>
        public override RtfTextParagraph GetLastTextParagraph()
        {
            // A text paragraph is itself the last text paragraph, which ends the search through
            // nested nodes.
            return this;
        }

        /// <summary>
        /// Implements the control word.
        /// </summary>
        /// <param name="controlWord">The control word.</param>
        /// <returns>
        ///   True, if some associated command have been executed.
        /// </returns>
        internal override bool ImplementControlWord(string controlWord)
        {
            // Cases that return true stop processing here. "pard" and the default case break, so
            // the word also goes to the base class and then to the last child.
            switch (controlWord)
            {
                // Opens a new table in the parent, unless this paragraph is already inside a table
                // cell. The table's last node becomes the model's destination when it is an
                // RtfTableRow, and null otherwise. This path needs a non-null Parent.
                case "trowd":
                    {
                        // Doesn't contain current row
                        if (!(Parent is RtfTableCell))
                        {
                            var tbl = new RtfTable(Model, Parent);
                            Parent.AddNode(tbl);
                            Model.Destination = tbl.LastNode as RtfTableRow;
                        }

                        return true;
                    }

                // Moves to the next cell of the row. Outside a table the word is consumed with no
                // effect.
                case "cell":
                    {
                        if (Parent is RtfTableCell)
                        {
                            (Parent as RtfTableCell).ParentRow.MoveToNextCell();
                        }

                        return true;
                    }

                // Closes the row by adding a new row built from the current row's formatting. It
                // then points the model's destination back at the table.
                case "row":
                    {
                        if (Parent is RtfTableCell)
                        {
                            var cell = Parent as RtfTableCell;
                            cell.ParentRow.ParentTable.AddNode(new RtfTableRow(Model, cell.ParentRow.RowFormatting));
                            Model.Destination = cell.ParentRow.ParentTable;
                        }

                        return true;
                    }

                // Marks both the model's current formatting and this paragraph as in a table, then
                // reuses the "trowd" handling so a table is opened when not already inside a cell.
                case "intbl":
                    Model.CurrentParagraphFormatting.InTable = TextFormatting.InTable = true;
                    goto case "trowd";
                // Each alignment word updates both the model's current paragraph formatting and
                // this paragraph's, so the alignment applies now and carries on to later
                // paragraphs.
                case "ql":
                    Model.CurrentParagraphFormatting.Align = TextFormatting.Align = RtfAlignment.Left;
                    return true;
                case "qc":
                    Model.CurrentParagraphFormatting.Align = TextFormatting.Align = RtfAlignment.Center;
                    return true;
                case "qr":
                    Model.CurrentParagraphFormatting.Align = TextFormatting.Align = RtfAlignment.Right;
                    return true;
                case "qd":
                    Model.CurrentParagraphFormatting.Align = TextFormatting.Align = RtfAlignment.Distributed;
                    return true;
                case "qj":
                    Model.CurrentParagraphFormatting.Align = TextFormatting.Align = RtfAlignment.Justified;
                    return true;
                // Resets the model's paragraph formatting and gives this paragraph fresh
                // formatting too. It then breaks instead of returning, so the base class and the
                // last child also handle "pard".
                case "pard":
                    Model.ResetParagraphFormatting();

                    // hack for general paragraph (for example for one-word(or less) paragraph)
                    this.Formatting = new RtfTextParagraphFormatting(Model);
                    break;
                default:
                    {
                        int size;
                        // Handles "sb"/"sa" words whose remainder parses as a number, for example
                        // "sb240" sets SpaceBefore to 240. Words that fail the parse change
                        // nothing here.
                        if (controlWord.StartsWith("sb") && RtfInterpreter.TryParseControlWordNumber(controlWord, "sb", out size))
                        {
                            TextFormatting.SpaceBefore = size;
                        }
                        else if (controlWord.StartsWith("sa") && RtfInterpreter.TryParseControlWordNumber(controlWord, "sa", out size))
                        {
                            TextFormatting.SpaceAfter = size;
                        }
                    }

                    break;
            }

            if (base.ImplementControlWord(controlWord))
            {
                return true;
            }

            // The constructor always adds a text child, and Optimize never removes the first
            // child, so LastNode is present here. This forwards character formatting to the
            // current text run.
            return LastNode.ImplementControlWord(controlWord);
        }

        /// <summary>
        /// Optimizes this scheme.
        /// </summary>
        public override void Optimize()
        {
            // Merges neighbouring RtfText children whose formatting is equal. Children that are
            // not text are optimized recursively instead.
            for (int i = 0; i < Count; i++)
            {
                var text = this[i] as RtfText;

                if (text == null)
                {
                    this[i].Optimize();
                    continue;
                }

                // A text run in the last position has no right neighbour to merge with, so the
                // loop ends.
                if (i == Count - 1)
                {
                    return;
                }

                var rightEqualText = this[i + 1] as RtfText;
                if (rightEqualText != null && text.Formatting.Equals(rightEqualText.Formatting))
                {
                    text.AppendText(rightEqualText.GetPlainText());
                    RemoveAt(i + 1);
                    // Stepping back keeps the grown run at the same index, so it is compared with
                    // its new neighbour. Three equal runs A, B and C end as a single run A+B+C.
                    i--;
                }
            }
        }
    }
}
