// Stand-in for Word's interop assembly (Microsoft.Office.Interop.Word), which is not served and whose
// host program does not run here: only the types and members the suite calls. Word opens HTML documents
// (parsed by HtmlAgilityPack) and saves them as rich text: text, bold, line and paragraph breaks, table
// cells, hyperlinks, and pictures, linked to their files until a link is broken, then kept in the document.
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public class Application
    {
        public Documents Documents { get; } = new Documents();

        /// <summary>
        /// The document opened last.
        /// </summary>
        public Document ActiveDocument
        {
            get
            {
                if (Documents.Opened.Count == 0)
                {
                    throw new COMException("This command is not available because no document is open.");
                }
                return Documents.Opened[Documents.Opened.Count - 1];
            }
        }

        /// <summary>
        /// Closes the open documents, unsaved.
        /// </summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            Documents.Opened.Clear();
        }
    }

    public class Documents
    {
        internal List<Document> Opened { get; } = new List<Document>();

        /// <summary>
        /// Opens an HTML file, read in the given code page (MsoEncoding) or else as its bytes tell.
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, object XMLTransform)
        {
            Document document = new Document((string)FileName, Encoding is int ? System.Text.Encoding.GetEncoding((int)Encoding) : null);
            Opened.Add(document);
            return document;
        }
    }

    public enum WdSaveFormat
    {
        wdFormatRTF = 6
    }

    public enum WdFieldType
    {
        wdFieldIncludePicture = 67,
        wdFieldHyperlink = 88
    }

    /// <summary>
    /// A field of a document: a hyperlink, or a linked picture (with its link).
    /// </summary>
    public class Field
    {
        internal Field(WdFieldType type, LinkFormat linkFormat)
        {
            Type = type;
            LinkFormat = linkFormat;
        }

        public WdFieldType Type { get; }

        public LinkFormat LinkFormat { get; }
    }

    /// <summary>
    /// A picture in the text, with its link to its file (null once the link is broken).
    /// </summary>
    public class InlineShape
    {
        internal InlineShape(Picture picture)
        {
            LinkFormat = picture.Link;
        }

        public LinkFormat LinkFormat { get; }
    }

    /// <summary>
    /// A shape floating over the text; an HTML document has none.
    /// </summary>
    public class Shape
    {
        public LinkFormat LinkFormat { get; }
    }

    /// <summary>
    /// A collection of Word's: its members, in order.
    /// </summary>
    public abstract class WordCollection : IEnumerable
    {
        private readonly IList m_items;

        internal WordCollection(IList items)
        {
            m_items = items;
        }

        public IEnumerator GetEnumerator()
        {
            return m_items.GetEnumerator();
        }
    }

    public class Fields : WordCollection
    {
        internal Fields(List<Field> fields)
            : base(fields)
        {
        }
    }

    public class Shapes : WordCollection
    {
        internal Shapes()
            : base(new Shape[0])
        {
        }
    }

    public class InlineShapes : WordCollection
    {
        internal InlineShapes(List<InlineShape> shapes)
            : base(shapes)
        {
        }
    }
}
