// Stand-in for PDFBox as the IKVM build exposes it (namespaces org.apache.pdfbox.*, java.*, javax.*).
// It holds only the members that PelnoRen and FenriZo call and hands the PDF work to PdfPig:
// reading the glyphs of a page, and writing a one-page PDF that holds a PNG image.
using System;
using System.Collections.Generic;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Writer;

namespace java.io
{
    public class File
    {
        internal readonly string path;
        public File(string path) { this.path = path; }
    }

    public class InputStream
    {
        internal readonly System.IO.Stream stream;
        protected InputStream(System.IO.Stream stream) { this.stream = stream; }
        public void close() { stream.Dispose(); }
    }

    public class FileInputStream : InputStream
    {
        public FileInputStream(string name) : base(System.IO.File.OpenRead(name)) { }
    }
}

namespace java.awt.image
{
    public class BufferedImage
    {
        private readonly int width, height;
        internal BufferedImage(int width, int height) { this.width = width; this.height = height; }
        public int getWidth() { return width; }
        public int getHeight() { return height; }
    }
}

namespace javax.imageio
{
    public static class ImageIO
    {
        /// <summary>Decodes the image to learn its size; null when the stream holds no image.</summary>
        public static java.awt.image.BufferedImage read(java.io.InputStream input)
        {
            try
            {
                using (var image = System.Drawing.Image.FromStream(input.stream))
                    return new java.awt.image.BufferedImage(image.Width, image.Height);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}

namespace org.apache.pdfbox.pdmodel.common
{
    public class PDRectangle
    {
        private readonly float width, height;
        public PDRectangle(float width, float height) { this.width = width; this.height = height; }
        public float getWidth() { return width; }
        public float getHeight() { return height; }
    }
}

namespace org.apache.pdfbox.pdmodel.graphics.image
{
    public class PDImageXObject
    {
        internal readonly byte[] png;
        internal readonly int width, height;

        private PDImageXObject(byte[] png, int width, int height)
        {
            this.png = png;
            this.width = width;
            this.height = height;
        }

        public static PDImageXObject createFromFile(string imagePath, PDDocument doc)
        {
            byte[] data = System.IO.File.ReadAllBytes(imagePath);
            using (var image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(data)))
                return new PDImageXObject(data, image.Width, image.Height);
        }
    }
}

namespace org.apache.pdfbox.pdmodel
{
    using org.apache.pdfbox.pdmodel.common;
    using org.apache.pdfbox.pdmodel.graphics.image;

    public class PDPage
    {
        internal readonly PDRectangle mediaBox;
        internal readonly List<Tuple<PDImageXObject, float, float>> images = new List<Tuple<PDImageXObject, float, float>>();
        public PDPage(PDRectangle mediaBox) { this.mediaBox = mediaBox; }
        public PDRectangle getMediaBox() { return mediaBox; }
    }

    public class PDDocument
    {
        // A loaded document keeps only the bytes it was read from, so the file is not held open.
        internal readonly PdfDocument source;
        private readonly List<PDPage> pages = new List<PDPage>();

        public PDDocument() { }

        private PDDocument(PdfDocument source)
        {
            this.source = source;
            for (int i = 1; i <= source.NumberOfPages; i++)
            {
                var page = source.GetPage(i);
                pages.Add(new PDPage(new PDRectangle((float)page.Width, (float)page.Height)));
            }
        }

        public static PDDocument load(java.io.File file)
        {
            return new PDDocument(PdfDocument.Open(System.IO.File.ReadAllBytes(file.path)));
        }

        public int getNumberOfPages() { return pages.Count; }

        /// <summary>0-based, as in PDFBox.</summary>
        public PDPage getPage(int pageIndex) { return pages[pageIndex]; }

        public void addPage(PDPage page) { pages.Add(page); }

        public void save(string fileName)
        {
            var builder = new PdfDocumentBuilder();
            foreach (var page in pages)
            {
                var added = builder.AddPage(page.mediaBox.getWidth(), page.mediaBox.getHeight());
                foreach (var image in page.images)
                    added.AddPng(image.Item1.png, new PdfRectangle(image.Item2, image.Item3, image.Item2 + image.Item1.width, image.Item3 + image.Item1.height));
            }
            System.IO.File.WriteAllBytes(fileName, builder.Build());
        }

        public void close() { source?.Dispose(); }
    }

    public class PDPageContentStream
    {
        private readonly PDPage page;
        public PDPageContentStream(PDDocument document, PDPage sourcePage) { page = sourcePage; }

        /// <summary>Draws the image at its own size with its lower left corner at x, y.</summary>
        public void drawImage(PDImageXObject image, float x, float y) { page.images.Add(Tuple.Create(image, x, y)); }

        public void close() { }
    }
}

namespace org.apache.pdfbox.text
{
    using org.apache.pdfbox.pdmodel;

    public class TextPosition
    {
        private readonly float x, y, width, height;
        private readonly string unicode;

        internal TextPosition(float x, float y, float width, float height, string unicode)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            this.unicode = unicode;
        }

        public float getX() { return x; }
        /// <summary>The baseline, measured from the top of the page.</summary>
        public float getY() { return y; }
        /// <summary>The advance width of the glyph.</summary>
        public float getWidth() { return width; }
        public float getHeight() { return height; }
        public string getUnicode() { return unicode; }
    }

    public class PDFTextStripper
    {
        private int startPage = 1;
        private int endPage = int.MaxValue;

        /// <summary>Sorting orders only PDFBox's own text output; glyphs are reported in content order either way.</summary>
        public void setSortByPosition(bool newSortByPosition) { }
        public void setStartPage(int startPageValue) { startPage = startPageValue; }
        public void setEndPage(int endPageValue) { endPage = endPageValue; }

        /// <summary>Called once per glyph of the selected pages, in content order.</summary>
        protected virtual void processTextPosition(TextPosition text) { }

        /// <summary>Reports every glyph of pages startPage..endPage (1-based) and returns their text.</summary>
        public string getText(PDDocument doc)
        {
            var text = new System.Text.StringBuilder();
            for (int i = Math.Max(startPage, 1); i <= Math.Min(endPage, doc.getNumberOfPages()); i++)
            {
                var page = doc.source.GetPage(i);
                foreach (var letter in page.Letters)
                {
                    processTextPosition(new TextPosition((float)letter.StartBaseLine.X, (float)(page.Height - letter.StartBaseLine.Y),
                        (float)letter.Width, (float)(letter.PointSize / 2), letter.Value ?? string.Empty));
                    text.Append(letter.Value);
                }
            }
            return text.ToString();
        }
    }
}

namespace org.apache.pdfbox.pdmodel.font
{
    internal static class PDFontNamespace { }
}

namespace org.apache.pdfbox.util
{
    internal static class UtilNamespace { }
}

namespace java.nio.file.attribute
{
    internal static class AttributeNamespace { }
}
