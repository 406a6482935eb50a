/*
 * Stand-in for Spire.PDF and its licence provider, which are not on the registry: only the members
 * the program calls, on the same helpers as the Aspose.Pdf stand-in. A page is a page of a
 * decrypted copy of a PDF; pages are numbered from 0. LicenseProvider always refuses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using Spire.Pdf.Graphics;
using Stubs;

namespace Spire.License
{
    public static class LicenseProvider
    {
        public static void SetLicenseKey(string key)
        {
            throw new InvalidOperationException("Spire stand-in: no licence key is accepted.");
        }
    }
}

namespace Spire.Pdf
{
    public enum FileFormat
    {
        DOCX,
        XPS,
        PPTX
    }

    public class PdfPageBase
    {
        internal PdfPageBase(string file, int number)
        {
            File = file;
            Number = number;
            string[] size = Tools.Run("pdfinfo", "-f", number.ToString(), "-l", number.ToString(), file)
                .Split('\n').First(line => line.StartsWith("Page") && line.Contains(" size:")).Split(':')[1].Trim().Split(' ');
            Size = new SizeF(float.Parse(size[0], CultureInfo.InvariantCulture), float.Parse(size[2], CultureInfo.InvariantCulture));
        }

        internal string File { get; set; }

        internal int Number { get; set; }

        public SizeF Size { get; private set; }

        public PdfTemplate CreateTemplate()
        {
            return new PdfTemplate(this);
        }
    }

    // Drawn at the page's origin, a template of a page of the same size stands for that page.
    public class PdfTemplate
    {
        private readonly PdfPageBase source;

        internal PdfTemplate(PdfPageBase source)
        {
            this.source = source;
        }

        /// <summary>
        /// The page becomes a reference to the template's source page, and location is ignored
        /// along with the page's own content. Spire.PDF draws the template onto the page's canvas
        /// at location, keeping what is already there.
        /// </summary>
        public void Draw(PdfPageBase page, PointF location)
        {
            page.File = source.File;
            page.Number = source.Number;
        }
    }

    public class PdfPageCollection
    {
        private readonly List<PdfPageBase> pages = new List<PdfPageBase>();

        public int Count
        {
            get { return pages.Count; }
        }

        public PdfPageBase this[int index]
        {
            get { return pages[index]; }
        }

        internal void Add(PdfPageBase page)
        {
            pages.Add(page);
        }

        /// <summary>
        /// margins is not used, and PdfMargins keeps no value either.
        /// </summary>
        public PdfPageBase Add(SizeF size, PdfMargins margins)
        {
            string blank = Tools.TempFile(".pdf");
            Tools.DrawPage("pdfwrite", blank, size.Width, size.Height, "");
            var page = new PdfPageBase(blank, 1);
            pages.Add(page);
            return page;
        }

        internal string ToPdf()
        {
            return Tools.SelectPages(pages.Select(p => new KeyValuePair<string, int>(p.File, p.Number)).ToList());
        }
    }

    public class PdfDocument
    {
        public PdfDocument()
        {
            Pages = new PdfPageCollection();
        }

        public PdfPageCollection Pages { get; private set; }

        public void LoadFromFile(string path, string password)
        {
            string pdf = Tools.OpenPdf(path, password);
            Pages = new PdfPageCollection();
            int count = Tools.PageCount(pdf);
            for (int i = 1; i <= count; i++)
                Pages.Add(new PdfPageBase(pdf, i));
        }

        public void SaveToFile(string path, FileFormat format)
        {
            string pdf = Pages.ToPdf();
            if (format == FileFormat.XPS)
                Tools.Run("gs", "-q", "-dBATCH", "-dNOPAUSE", "-sDEVICE=xpswrite", "-o", Tools.Native(path), pdf);
            else if (format == FileFormat.PPTX)
                Tools.Office(pdf, "pptx:Impress MS PowerPoint 2007 XML", path, "impress_pdf_import");
            else
                Tools.Office(pdf, "docx:MS Word 2007 XML", path, "writer_pdf_import");
        }

        public Image SaveAsImage(int index, int dpiX, int dpiY)
        {
            PdfPageBase page = Pages[index];
            string png = Tools.TempFile("");
            Tools.Run("pdftoppm", "-q", "-png", "-singlefile", "-rx", dpiX.ToString(), "-ry", dpiY.ToString(),
                "-f", page.Number.ToString(), "-l", page.Number.ToString(), page.File, png);
            return Image.FromStream(new MemoryStream(System.IO.File.ReadAllBytes(png + ".png")));
        }

        public void Close()
        {
        }
    }
}

namespace Spire.Pdf.Graphics
{
    public class PdfMargins
    {
        public PdfMargins(float all)
        {
        }
    }
}
