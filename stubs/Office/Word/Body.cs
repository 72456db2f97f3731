// Stand-in for Word's interop assembly (see Application.cs): the editor of an Outlook item's body, which an
// inspector gives as its WordEditor: the body's text, tables (tables may stand in their cells) and
// hyperlinks. Each change writes the body back to the item as plain text, as Outlook keeps it beside the
// formatted body: the text, then each table a row a line with its cells separated by tabs (a cell's tables
// on the lines after its row), and each hyperlink as its text followed by its address in angle brackets.
// The item's next editor keeps the tables and hyperlinks while the text is the one written.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

[assembly: InternalsVisibleTo("Microsoft.Office.Interop.Outlook")]

namespace Microsoft.Office.Interop.Word
{
    public enum WdCollapseDirection
    {
        wdCollapseEnd = 0,
        wdCollapseStart = 1
    }

    public enum WdRowHeightRule
    {
        wdRowHeightAuto = 0,
        wdRowHeightAtLeast = 1,
        wdRowHeightExactly = 2
    }

    public enum WdColor
    {
        wdColorAutomatic = -16777216,
        wdColorSeaGreen = 6723891,
        wdColorWhite = 16777215
    }

    public enum WdParagraphAlignment
    {
        wdAlignParagraphLeft = 0,
        wdAlignParagraphCenter = 1
    }

    public enum WdCellVerticalAlignment
    {
        wdCellAlignVerticalTop = 0,
        wdCellAlignVerticalCenter = 1
    }

    public partial class Document
    {
        private Action<string> m_bodyChanged;
        private readonly TextSlot m_content;
        private readonly List<Table> m_tables = new List<Table>();
        private readonly List<Hyperlink> m_hyperlinks = new List<Hyperlink>();

        /// <summary>
        /// The editor of an item's body; bodyChanged receives the body's text after each change.
        /// </summary>
        internal Document(string sBody, Action<string> bodyChanged)
        {
            m_bodyChanged = bodyChanged;
            m_content = new TextSlot(this, null) { Text = sBody ?? string.Empty };
        }

        /// <summary>
        /// The editor of an item's body that this editor edited last: while the body's text is still the one
        /// it wrote, its tables and hyperlinks stay, as Outlook keeps the formatted body beside the text;
        /// else a new editor of the text.
        /// </summary>
        internal Document Reopen(string sBody, Action<string> bodyChanged)
        {
            if (Render() != (sBody ?? string.Empty))
            {
                return new Document(sBody, bodyChanged);
            }
            m_bodyChanged = bodyChanged;
            return this;
        }

        public Range Content => new Range(m_content);

        public Tables Tables => new Tables(this, null, m_tables);

        public Hyperlinks Hyperlinks => new Hyperlinks(this, m_hyperlinks);

        internal void Changed()
        {
            m_bodyChanged?.Invoke(Render());
        }

        internal void Clear()
        {
            m_content.Text = string.Empty;
            m_content.Link = null;
            m_tables.Clear();
            m_hyperlinks.Clear();
        }

        private string Render()
        {
            StringBuilder body = new StringBuilder(m_content.Render());
            foreach (Table table in m_tables)
            {
                if (body.Length > 0 && body[body.Length - 1] != '\n')
                {
                    body.Append("\r\n");
                }
                table.Render(body);
            }
            return body.ToString();
        }
    }

    /// <summary>
    /// A piece of text of the document: its own text or a cell's; it may be a hyperlink's.
    /// </summary>
    internal sealed class TextSlot
    {
        internal TextSlot(Document document, Cell cell)
        {
            Document = document;
            Cell = cell;
        }

        internal Document Document { get; }

        internal Cell Cell { get; }

        internal string Text { get; set; } = string.Empty;

        internal Hyperlink Link { get; set; }

        internal string Render()
        {
            string sText = Text.TrimEnd('\r', '\n', '\a');
            return Link == null ? sText : sText + " <" + Link.Address + ">";
        }
    }

    public class Range
    {
        internal Range(TextSlot slot)
        {
            Slot = slot;
        }

        internal TextSlot Slot { get; }

        public string Text
        {
            get => Slot.Text + (Slot.Cell != null ? "\r\a" : string.Empty);
            set
            {
                Slot.Text = value ?? string.Empty;
                Slot.Document.Changed();
            }
        }

        public Font Font { get; } = new Font();

        public Shading Shading { get; } = new Shading();

        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();

        /// <summary>
        /// Text is added at a range by its owner (a table, a hyperlink): a collapsed range stands for the
        /// same place.
        /// </summary>
        public void Collapse(ref object Direction)
        {
        }

        public void Collapse(object Direction)
        {
        }

        /// <summary>
        /// Deletes the range's text; the document's whole content goes with its tables and hyperlinks.
        /// </summary>
        public int Delete(ref object Unit, ref object Count)
        {
            if (Slot.Cell == null)
            {
                Slot.Document.Clear();
            }
            else
            {
                Slot.Text = string.Empty;
                Slot.Link = null;
            }
            Slot.Document.Changed();
            return 1;
        }
    }

    public class Font
    {
        public int Bold { get; set; }

        public WdColor Color { get; set; } = WdColor.wdColorAutomatic;
    }

    public class Shading
    {
        public WdColor BackgroundPatternColor { get; set; } = WdColor.wdColorAutomatic;
    }

    public class ParagraphFormat
    {
        public WdParagraphAlignment Alignment { get; set; }

        public Shading Shading { get; } = new Shading();
    }

    public class Borders
    {
        public int Enable { get; set; } = 1;
    }

    public class Table
    {
        private readonly Document m_document;
        private readonly List<Table> m_owner;
        private readonly Cell[,] m_cells;

        internal Table(Document document, List<Table> owner, int nRows, int nColumns)
        {
            m_document = document;
            m_owner = owner;
            m_cells = new Cell[nRows, nColumns];
            for (int r = 0; r < nRows; r++)
            {
                for (int c = 0; c < nColumns; c++)
                {
                    m_cells[r, c] = new Cell(document);
                }
            }
        }

        public Rows Rows => new Rows(m_cells.GetLength(0));

        public Columns Columns => new Columns(m_cells.GetLength(1));

        public Borders Borders { get; } = new Borders();

        /// <summary>
        /// The tables in the table's cells.
        /// </summary>
        public Tables Tables
        {
            get
            {
                List<Table> tables = new List<Table>();
                foreach (Cell cell in m_cells)
                {
                    tables.AddRange(cell.Tables);
                }
                return new Tables(m_document, null, tables);
            }
        }

        public Cell Cell(int Row, int Column)
        {
            return m_cells[Row - 1, Column - 1];
        }

        public void Delete()
        {
            m_owner.Remove(this);
            m_document.Changed();
        }

        internal void Render(StringBuilder body)
        {
            for (int r = 0; r < m_cells.GetLength(0); r++)
            {
                List<string> cells = new List<string>();
                for (int c = 0; c < m_cells.GetLength(1); c++)
                {
                    cells.Add(m_cells[r, c].Slot.Render());
                }
                body.Append(string.Join("\t", cells).TrimEnd('\t')).Append("\r\n");
                for (int c = 0; c < m_cells.GetLength(1); c++)
                {
                    foreach (Table table in m_cells[r, c].Tables)
                    {
                        table.Render(body);
                    }
                }
            }
        }
    }

    public class Rows
    {
        internal Rows(int nCount)
        {
            Count = nCount;
        }

        public int Count { get; }
    }

    public class Columns
    {
        internal Columns(int nCount)
        {
            Count = nCount;
        }

        public int Count { get; }
    }

    public class Cell
    {
        internal Cell(Document document)
        {
            Slot = new TextSlot(document, this);
        }

        internal TextSlot Slot { get; }

        internal List<Table> Tables { get; } = new List<Table>();

        public Range Range => new Range(Slot);

        public Shading Shading { get; } = new Shading();

        public WdCellVerticalAlignment VerticalAlignment { get; set; }

        public float LeftPadding { get; set; }

        public void SetHeight(ref object RowHeight, WdRowHeightRule HeightRule)
        {
        }
    }

    public class Tables : WordCollection
    {
        private readonly Document m_document;
        private readonly List<Table> m_tables;

        internal Tables(Document document, Cell cell, List<Table> tables)
            : base(tables)
        {
            m_document = document;
            m_tables = tables;
        }

        public int Count => m_tables.Count;

        public Table this[int Index] => m_tables[Index - 1];

        /// <summary>
        /// A new table at the range: in its cell, or at the end of the document.
        /// </summary>
        public Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior)
        {
            List<Table> owner = Range.Slot.Cell != null ? Range.Slot.Cell.Tables : m_tables;
            Table table = new Table(m_document, owner, NumRows, NumColumns);
            owner.Add(table);
            m_document.Changed();
            return table;
        }

        public Table Add(Range Range, int NumRows, int NumColumns)
        {
            object missing = Type.Missing;
            return Add(Range, NumRows, NumColumns, ref missing, ref missing);
        }
    }

    public class Hyperlink
    {
        private readonly TextSlot m_slot;
        private string m_sAddress;

        internal Hyperlink(TextSlot slot, string sAddress, string sScreenTip)
        {
            m_slot = slot;
            m_sAddress = sAddress;
            ScreenTip = sScreenTip;
        }

        public string Address
        {
            get => m_sAddress;
            set
            {
                m_sAddress = value;
                m_slot.Document.Changed();
            }
        }

        public string TextToDisplay
        {
            get => m_slot.Text;
            set
            {
                m_slot.Text = value ?? string.Empty;
                m_slot.Document.Changed();
            }
        }

        public string ScreenTip { get; set; }

        public Range Range => new Range(m_slot);
    }

    public class Hyperlinks : WordCollection
    {
        private readonly Document m_document;
        private readonly List<Hyperlink> m_hyperlinks;

        internal Hyperlinks(Document document, List<Hyperlink> hyperlinks)
            : base(hyperlinks)
        {
            m_document = document;
            m_hyperlinks = hyperlinks;
        }

        /// <summary>
        /// Makes the range's text a hyperlink to the address, showing TextToDisplay (else the address).
        /// </summary>
        public Hyperlink Add(object Anchor, object Address, object SubAddress, object ScreenTip, object TextToDisplay)
        {
            TextSlot slot = ((Range)Anchor).Slot;
            Hyperlink hyperlink = new Hyperlink(slot, Address as string, ScreenTip as string);
            slot.Text = TextToDisplay as string ?? Address as string ?? string.Empty;
            slot.Link = hyperlink;
            m_hyperlinks.Add(hyperlink);
            m_document.Changed();
            return hyperlink;
        }
    }
}
