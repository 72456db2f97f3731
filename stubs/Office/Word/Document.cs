// Stand-in for Word's interop assembly (see Application.cs): an open HTML document and its rich text.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace Microsoft.Office.Interop.Word
{
    public partial class Document
    {
        private static readonly HashSet<string> ms_blocks = new HashSet<string> { "p", "div", "tr", "table", "h1", "h2", "h3", "h4", "h5", "h6", "li" };

        private readonly HtmlDocument m_html = new HtmlDocument();
        private readonly Dictionary<HtmlNode, Picture> m_pictures = new Dictionary<HtmlNode, Picture>();

        internal Document(string sFile, Encoding encoding)
        {
            if (encoding != null)
            {
                m_html.Load(sFile, encoding);
            }
            else
            {
                m_html.Load(sFile);
            }
            foreach (HtmlNode img in m_html.DocumentNode.Descendants("img"))
            {
                string sSource = img.GetAttributeValue("src", string.Empty);
                if (sSource.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    sSource = sSource.Substring("file://".Length);
                }
                m_pictures[img] = new Picture(Path.Combine(Path.GetDirectoryName(sFile), sSource));
            }
        }

        /// <summary>
        /// The hyperlinks and the pictures still linked to their files, in the order of the text.
        /// </summary>
        public Fields Fields
        {
            get
            {
                List<Field> fields = new List<Field>();
                foreach (HtmlNode node in m_html.DocumentNode.Descendants())
                {
                    if (node.Name == "a" && node.Attributes["href"] != null)
                    {
                        fields.Add(new Field(WdFieldType.wdFieldHyperlink, null));
                    }
                    else if (m_pictures.ContainsKey(node) && m_pictures[node].Link != null)
                    {
                        fields.Add(new Field(WdFieldType.wdFieldIncludePicture, m_pictures[node].Link));
                    }
                }
                return new Fields(fields);
            }
        }

        public Shapes Shapes { get; } = new Shapes();

        public InlineShapes InlineShapes
        {
            get
            {
                List<InlineShape> shapes = new List<InlineShape>();
                foreach (Picture picture in m_pictures.Values)
                {
                    if (!picture.Dropped)
                    {
                        shapes.Add(new InlineShape(picture));
                    }
                }
                return new InlineShapes(shapes);
            }
        }

        /// <summary>
        /// Saves the document as rich text, the one format there is here.
        /// </summary>
        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            if (!(FileFormat is WdSaveFormat) || (WdSaveFormat)FileFormat != WdSaveFormat.wdFormatRTF)
            {
                throw new COMException("Word can't save in the format " + FileFormat + ".");
            }
            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0 Arial;}}{\colortbl;\red5\green99\blue193;}\f0\fs22" + "\n");
            Write(m_html.DocumentNode, rtf);
            rtf.Append("}");
            File.WriteAllText((string)FileName, rtf.ToString(), System.Text.Encoding.ASCII);
        }

        private void Write(HtmlNode node, StringBuilder rtf)
        {
            if (node.NodeType == HtmlNodeType.Text)
            {
                rtf.Append(Escape(Regex.Replace(HtmlEntity.DeEntitize(node.InnerText), @"\s+", " ")));
                return;
            }
            if (node.NodeType == HtmlNodeType.Comment)
            {
                return;
            }
            switch (node.Name)
            {
                case "head":
                case "style":
                case "script":
                    return;
                case "br":
                    rtf.Append(@"\line ");
                    return;
                case "img":
                    m_pictures[node].Write(rtf);
                    return;
                case "a":
                    if (node.Attributes["href"] != null)
                    {
                        rtf.Append(@"{\field{\*\fldinst{HYPERLINK """ + Escape(HtmlEntity.DeEntitize(node.Attributes["href"].Value)) + @"""}}{\fldrslt{\ul\cf1 ");
                        WriteChildren(node, rtf);
                        rtf.Append("}}}");
                        return;
                    }
                    break;
                case "b":
                case "strong":
                    rtf.Append(@"{\b ");
                    WriteChildren(node, rtf);
                    rtf.Append("}");
                    return;
            }
            WriteChildren(node, rtf);
            if (node.Name == "td" || node.Name == "th")
            {
                rtf.Append(@"\tab ");
            }
            else if (ms_blocks.Contains(node.Name))
            {
                rtf.Append(@"\par" + "\n");
            }
        }

        private void WriteChildren(HtmlNode node, StringBuilder rtf)
        {
            foreach (HtmlNode child in node.ChildNodes)
            {
                Write(child, rtf);
            }
        }

        /// <summary>
        /// Text as rich text: its control characters escaped, all else in ASCII.
        /// </summary>
        internal static string Escape(string s)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '\\' || c == '{' || c == '}')
                {
                    escaped.Append('\\').Append(c);
                }
                else if (c > 127)
                {
                    escaped.Append(@"\u").Append((short)c).Append('?');
                }
                else
                {
                    escaped.Append(c);
                }
            }
            return escaped.ToString();
        }
    }

    /// <summary>
    /// A picture of a document: linked to its file, or (once the link is broken) kept in the document as PNG.
    /// </summary>
    internal class Picture
    {
        private readonly string m_sFile;
        private byte[] m_png;
        private Size m_size;

        internal Picture(string sFile)
        {
            m_sFile = sFile;
            Link = new LinkFormat(this);
        }

        internal LinkFormat Link { get; private set; }

        /// <summary>
        /// A picture whose link was broken without keeping it is no longer in the document.
        /// </summary>
        internal bool Dropped { get; private set; }

        internal void BreakLink()
        {
            if (Link.SavePictureWithDocument)
            {
                try
                {
                    using (Image image = Image.FromFile(m_sFile))
                    using (MemoryStream png = new MemoryStream())
                    {
                        image.Save(png, ImageFormat.Png);
                        m_png = png.ToArray();
                        m_size = image.Size;
                    }
                }
                catch (Exception x) when (x is IOException || x is OutOfMemoryException || x is ArgumentException)
                {
                    // A picture that can't be read stays linked, as a broken picture.
                    return;
                }
            }
            else
            {
                Dropped = true;
            }
            Link = null;
        }

        internal void Write(StringBuilder rtf)
        {
            if (Link != null)
            {
                rtf.Append(@"{\field{\*\fldinst{INCLUDEPICTURE """ + Document.Escape(m_sFile) + @""" \\d}}{\fldrslt }}");
            }
            else if (!Dropped)
            {
                rtf.Append(@"{\pict\pngblip\picw" + m_size.Width + @"\pich" + m_size.Height
                    + @"\picwgoal" + m_size.Width * 15 + @"\pichgoal" + m_size.Height * 15 + "\n");
                rtf.Append(BitConverter.ToString(m_png).Replace("-", string.Empty)).Append("}");
            }
        }
    }

    public class LinkFormat
    {
        private readonly Picture m_picture;

        internal LinkFormat(Picture picture)
        {
            m_picture = picture;
        }

        public bool SavePictureWithDocument { get; set; }

        /// <summary>
        /// Keeps the picture in the document if it is to be saved with it, else drops it.
        /// </summary>
        public void BreakLink()
        {
            m_picture.BreakLink();
        }
    }
}
