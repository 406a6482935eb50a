/*
 * Stand-in for Aspose.Pdf, which needs a paid licence: only the members the program calls. A
 * document is a list of pages, each a page of a decrypted copy of a PDF; the work is done by qpdf,
 * poppler-utils, ghostscript and LibreOffice (see Stubs.Tools). License always refuses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Stubs;

namespace Aspose.Pdf
{
    public class License : RefusingLicense
    {
    }

    public class Page
    {
        internal Page(string file, int number)
        {
            File = file;
            Number = number;
        }

        internal string File { get; private set; }

        internal int Number { get; private set; }
    }

    public class PageCollection : IEnumerable<Page>
    {
        private readonly List<Page> pages = new List<Page>();

        public int Count
        {
            get { return pages.Count; }
        }

        // 1-based, as the program counts pages.
        public Page this[int index]
        {
            get
            {
                if (index < 1 || index > pages.Count)
                    throw new IndexOutOfRangeException("Page " + index + " is outside 1.." + pages.Count + ".");
                return pages[index - 1];
            }
        }

        public Page Add(Page page)
        {
            pages.Add(page);
            return page;
        }

        internal void Clear()
        {
            pages.Clear();
        }

        public IEnumerator<Page> GetEnumerator()
        {
            return pages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public enum SaveFormat
    {
        Html,
        MobiXml
    }

    public enum PdfFormat
    {
        PDF_A_1B
    }

    public enum ConvertErrorAction
    {
        Delete
    }

    public class Document : IDisposable
    {
        public Document()
        {
            Pages = new PageCollection();
        }

        public Document(string path) : this(path, "")
        {
        }

        public Document(string path, string password) : this()
        {
            Open(Tools.OpenPdf(path, password));
        }

        public Document(string path, EpubLoadOptions options) : this()
        {
            Open(options.Load(Tools.Native(path)));
        }

        public PageCollection Pages { get; private set; }

        private void Open(string pdf)
        {
            Pages.Clear();
            int count = Tools.PageCount(pdf);
            for (int i = 1; i <= count; i++)
                Pages.Add(new Page(pdf, i));
        }

        internal string ToPdf()
        {
            return Tools.SelectPages(Pages.Select(p => new KeyValuePair<string, int>(p.File, p.Number)).ToList());
        }

        public void Save(string path)
        {
            File.Copy(ToPdf(), Tools.Native(path), true);
        }

        public void Save(string path, SaveOptions options)
        {
            options.Save(ToPdf(), Tools.Native(path));
        }

        public void Save(string path, SaveFormat format)
        {
            if (format == SaveFormat.Html)
                Tools.Run("pdftohtml", "-q", "-s", "-noframes", ToPdf(), Tools.Native(path));
            else
                Tools.Run("pdftohtml", "-q", "-xml", ToPdf(), Tools.Native(path));
        }

        // Ghostscript makes the PDF/A file; what it reports goes to the log file.
        public bool Convert(string outputLog, PdfFormat format, ConvertErrorAction action)
        {
            string converted = Tools.TempFile(".pdf");
            string log = Tools.Run("gs", "-dPDFA=1", "-dBATCH", "-dNOPAUSE", "-dPDFACompatibilityPolicy=1",
                "-sColorConversionStrategy=RGB", "-sDEVICE=pdfwrite", "-o", converted, ToPdf());
            File.WriteAllText(Tools.Native(outputLog), log);
            Open(converted);
            return true;
        }

        /// <summary>
        /// Only ImageCompressionOptions are read, and its Version is not among them.
        /// AllowReusePageContent, RemoveUnusedObjects, RemoveUnusedStreams, LinkDuplcateStreams and
        /// UnembedFonts have no effect, unlike in Aspose.Pdf.
        /// </summary>
        public void OptimizeResources(Optimization.OptimizationOptions options)
        {
            string optimized = Tools.TempFile(".pdf");
            var args = new List<string> { "-q", "-dBATCH", "-dNOPAUSE", "-sDEVICE=pdfwrite", "-o", optimized };
            var images = options.ImageCompressionOptions;
            if (images.ResizeImages)
            {
                foreach (string kind in new[] { "Color", "Gray", "Mono" })
                {
                    args.Add("-dDownsample" + kind + "Images=true");
                    args.Add("-d" + kind + "ImageResolution=" + images.MaxResolution);
                    args.Add("-d" + kind + "ImageDownsampleThreshold=1.0");
                }
            }
            if (images.CompressImages)
            {
                // libjpeg's scaling of its quality, as ghostscript's QFactor.
                int quality = Math.Max(1, Math.Min(100, images.ImageQuality));
                double factor = Math.Max(0.01, quality < 50 ? 50.0 / quality : (200 - 2 * quality) / 100.0);
                string dict = "<< /QFactor " + factor.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    " /Blend 1 /HSamples [2 1 1 2] /VSamples [2 1 1 2] >>";
                args.AddRange(new[] { "-dAutoFilterColorImages=false", "-dAutoFilterGrayImages=false",
                    "-dColorImageFilter=/DCTEncode", "-dGrayImageFilter=/DCTEncode",
                    "-c", "<< /ColorImageDict " + dict + " /GrayImageDict " + dict + " >> setdistillerparams", "-f" });
            }
            args.Add(ToPdf());
            Tools.Run("gs", args.ToArray());
            Open(optimized);
        }

        /// <summary>
        /// FreeMemory and Dispose do nothing here, while Aspose.Pdf uses them to release the
        /// document's resources.
        /// </summary>
        public void FreeMemory()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Only the markup inside each spine document's body is kept, so stylesheets and anything else
    /// in the head are dropped, unlike Aspose.Pdf, which lays out the book with them.
    /// </summary>
    public class EpubLoadOptions
    {
        // The spine's XHTML, in order, joined into one HTML page that LibreOffice makes a PDF of.
        internal string Load(string path)
        {
            var body = new StringBuilder();
            using (ZipArchive book = ZipFile.OpenRead(path))
            {
                XNamespace container = "urn:oasis:names:tc:opendocument:xmlns:container";
                string opfPath = (string)Read(book, "META-INF/container.xml").Descendants(container + "rootfile").First().Attribute("full-path");
                XDocument opf = Read(book, opfPath);
                XNamespace ns = opf.Root.Name.Namespace;
                string folder = opfPath.Contains("/") ? opfPath.Substring(0, opfPath.LastIndexOf('/') + 1) : "";
                var manifest = opf.Descendants(ns + "item").ToDictionary(i => (string)i.Attribute("id"), i => (string)i.Attribute("href"));
                foreach (XElement item in opf.Descendants(ns + "itemref"))
                {
                    XElement chapter = Read(book, folder + Uri.UnescapeDataString(manifest[(string)item.Attribute("idref")])).Root;
                    XElement content = chapter.Elements().FirstOrDefault(e => e.Name.LocalName == "body") ?? chapter;
                    foreach (XElement element in content.Elements())
                        body.Append(element.ToString(System.Xml.Linq.SaveOptions.DisableFormatting));
                }
            }
            string pdf = Tools.TempFile(".pdf");
            Tools.WriterFromHtml(body.ToString(), "pdf:writer_pdf_Export", pdf);
            return pdf;
        }

        private static XDocument Read(ZipArchive book, string name)
        {
            using (Stream stream = book.GetEntry(name).Open())
                return XDocument.Load(stream);
        }
    }

    public abstract class SaveOptions
    {
        internal abstract void Save(string pdf, string output);

        internal static string Text(string pdf)
        {
            return Tools.Run("pdftotext", "-q", "-enc", "UTF-8", pdf, "-");
        }
    }

    /// <summary>
    /// Only each page's plain text is carried over. Images, tables and layout are lost, whereas
    /// Aspose.Pdf rebuilds the page content in the Word file.
    /// </summary>
    public class DocSaveOptions : SaveOptions
    {
        public enum DocFormat
        {
            Doc,
            DocX
        }

        public DocFormat Format { get; set; }

        // Each page's text as paragraphs, every page after the first on a new page.
        internal override void Save(string pdf, string output)
        {
            var body = new StringBuilder();
            for (int page = 1, count = Tools.PageCount(pdf); page <= count; page++)
            {
                string style = page > 1 ? " style=\"page-break-before: always\"" : "";
                foreach (string line in Tools.PageText(pdf, page).TrimEnd().Split('\n'))
                {
                    body.Append("<p" + style + ">" + WebUtility.HtmlEncode(line.TrimEnd()) + "</p>");
                    style = "";
                }
            }
            Tools.WriterFromHtml(body.ToString(), Format == DocFormat.Doc ? "doc:MS Word 97" : "docx:MS Word 2007 XML", output);
        }
    }

    /// <summary>
    /// Each non-blank text line becomes one quoted cell in a single column, the second column when
    /// InsertBlankColumnAtFirst is set. Table columns are not split out as Aspose.Pdf does, and
    /// Format is not read.
    /// </summary>
    public class ExcelSaveOptions : SaveOptions
    {
        public enum ExcelFormat
        {
            XLSX
        }

        public ExcelSaveOptions()
        {
            InsertBlankColumnAtFirst = true;
        }

        public ExcelFormat Format { get; set; }

        public bool InsertBlankColumnAtFirst { get; set; }

        // The text's lines always go to one worksheet.
        public bool MinimizeTheNumberOfWorksheets { get; set; }

        internal override void Save(string pdf, string output)
        {
            string csv = Path.Combine(Tools.TempDir(), "sheet.csv");
            var rows = Text(pdf).Split('\n', '\f').Where(line => line.Trim().Length > 0)
                .Select(line => (InsertBlankColumnAtFirst ? "," : "") + "\"" + line.TrimEnd().Replace("\"", "\"\"") + "\"");
            File.WriteAllLines(csv, rows);
            Tools.Office(csv, "xlsx:Calc MS Excel 2007 XML", output, "CSV:44,34,76,1");
        }
    }

    public class XpsSaveOptions : SaveOptions
    {
        internal override void Save(string pdf, string output)
        {
            Tools.Run("gs", "-q", "-dBATCH", "-dNOPAUSE", "-sDEVICE=xpswrite", "-o", output, pdf);
        }
    }

    public class PptxSaveOptions : SaveOptions
    {
        internal override void Save(string pdf, string output)
        {
            Tools.Office(pdf, "pptx:Impress MS PowerPoint 2007 XML", output, "impress_pdf_import");
        }
    }

    /// <summary>
    /// CompressOutputToZipArchive is never read, so no zip archive is made even when it is set.
    /// </summary>
    public class SvgSaveOptions : SaveOptions
    {
        public bool CompressOutputToZipArchive { get; set; }

        // The first page goes to the output file, each further page k beside it as name_k.svg.
        internal override void Save(string pdf, string output)
        {
            for (int page = 1, count = Tools.PageCount(pdf); page <= count; page++)
            {
                string file = page == 1 ? output : Path.Combine(Path.GetDirectoryName(output),
                    Path.GetFileNameWithoutExtension(output) + "_" + page + Path.GetExtension(output));
                Tools.Run("pdftocairo", "-q", "-svg", "-f", page.ToString(), "-l", page.ToString(), pdf, file);
            }
        }
    }

    /// <summary>
    /// The book holds only the PDF's plain text, with page breaks turned into line breaks, and
    /// ContentRecognitionMode is not read.
    /// </summary>
    public class EpubSaveOptions : SaveOptions
    {
        public enum RecognitionMode
        {
            PdfFlow
        }

        public RecognitionMode ContentRecognitionMode { get; set; }

        internal override void Save(string pdf, string output)
        {
            string text = Path.Combine(Tools.TempDir(), "book.txt");
            File.WriteAllText(text, Text(pdf).Replace("\f", "\n"));
            Tools.Office(text, "epub", output, "Text (encoded):UTF8");
        }
    }
}

namespace Aspose.Pdf.Text
{
    public class TextAbsorber
    {
        public string Text { get; private set; }

        public void Visit(Page page)
        {
            Text = Tools.PageText(page.File, page.Number);
        }
    }
}

namespace Aspose.Pdf.Optimization
{
    public enum ImageCompressionVersion
    {
        OldAsIs
    }

    public class ImageCompressionOptions
    {
        public bool CompressImages { get; set; }

        public int ImageQuality { get; set; }

        public bool ResizeImages { get; set; }

        public int MaxResolution { get; set; }

        public ImageCompressionVersion Version { get; set; }
    }

    public class OptimizationOptions
    {
        public OptimizationOptions()
        {
            ImageCompressionOptions = new ImageCompressionOptions();
        }

        public ImageCompressionOptions ImageCompressionOptions { get; private set; }

        public bool AllowReusePageContent { get; set; }

        public bool RemoveUnusedObjects { get; set; }

        public bool RemoveUnusedStreams { get; set; }

        public bool LinkDuplcateStreams { get; set; }

        public bool UnembedFonts { get; set; }
    }
}

namespace Aspose.Pdf.Devices
{
    public class Resolution
    {
        public Resolution(int value)
        {
            Value = value;
        }

        internal int Value { get; private set; }
    }

    public abstract class ImageDevice
    {
        protected ImageDevice(Resolution resolution)
        {
            Resolution = resolution;
        }

        internal Resolution Resolution { get; private set; }

        // pdftoppm renders the page; returns the file it wrote.
        internal string Render(Page page, params string[] format)
        {
            string image = Tools.TempFile("");
            var args = new List<string> { "-q", "-r", Resolution.Value.ToString(), "-f", page.Number.ToString(), "-l", page.Number.ToString(), "-singlefile" };
            args.AddRange(format);
            args.Add(page.File);
            args.Add(image);
            Tools.Run("pdftoppm", args.ToArray());
            return Directory.GetFiles(Path.GetDirectoryName(image), Path.GetFileName(image) + ".*").Single();
        }

        internal static void Copy(string file, Stream output)
        {
            using (var input = File.OpenRead(file))
                input.CopyTo(output);
        }

        internal static void Encode(string png, Stream output, System.Drawing.Imaging.ImageFormat format)
        {
            using (var image = System.Drawing.Image.FromFile(png))
                image.Save(output, format);
        }
    }

    public class PngDevice : ImageDevice
    {
        public PngDevice(Resolution resolution) : base(resolution)
        {
        }

        public void Process(Page page, Stream output)
        {
            Copy(Render(page, "-png"), output);
        }
    }

    public class JpegDevice : ImageDevice
    {
        private readonly int quality;

        public JpegDevice(Resolution resolution, int quality) : base(resolution)
        {
            this.quality = Math.Max(0, Math.Min(100, quality));
        }

        public void Process(Page page, Stream output)
        {
            Copy(Render(page, "-jpeg", "-jpegopt", "quality=" + quality), output);
        }
    }

    public class GifDevice : ImageDevice
    {
        public GifDevice(Resolution resolution) : base(resolution)
        {
        }

        public void Process(Page page, Stream output)
        {
            Encode(Render(page, "-png"), output, System.Drawing.Imaging.ImageFormat.Gif);
        }
    }

    public class BmpDevice : ImageDevice
    {
        public BmpDevice(Resolution resolution) : base(resolution)
        {
        }

        public void Process(Page page, Stream output)
        {
            Encode(Render(page, "-png"), output, System.Drawing.Imaging.ImageFormat.Bmp);
        }
    }

    public class TiffDevice : ImageDevice
    {
        public TiffDevice(Resolution resolution) : base(resolution)
        {
        }

        // Pages fromPage up to, not including, toPage, in one TIFF file.
        public void Process(Document document, int fromPage, int toPage, Stream output)
        {
            string pdf = document.ToPdf();
            string tiff = Tools.TempFile(".tif");
            Tools.Run("gs", "-q", "-dBATCH", "-dNOPAUSE", "-sDEVICE=tiff24nc", "-r" + Resolution.Value,
                "-dFirstPage=" + fromPage, "-dLastPage=" + (toPage - 1), "-o", tiff, pdf);
            Copy(tiff, output);
        }
    }
}
