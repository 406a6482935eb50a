using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using Stubs;

namespace PdfConvertor.Tests
{
    // Input files made for the tests, in a folder of their own.
    static class Samples
    {
        public static readonly string[] PageTexts = { "Alpha", "Bravo two", "Charlie three" };

        public static string Dir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pdfconvertor-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // A PDF with one line of text a page, written by ghostscript from PostScript.
        public static string Pdf(string dir, params string[] pages)
        {
            string ps = Path.Combine(dir, "input.ps");
            File.WriteAllLines(ps, new[] { "/Helvetica findfont 24 scalefont setfont" }
                .Concat((pages.Length > 0 ? pages : PageTexts).Select(text => "72 700 moveto (" + text + ") show showpage")));
            string pdf = Path.Combine(dir, "input.pdf");
            Run("gs", "-q", "-dBATCH", "-dNOPAUSE", "-sDEVICE=pdfwrite", "-o", pdf, ps);
            return pdf;
        }

        // A 2-page PDF whose first page is a large photo-like image, kept losslessly.
        public static string PhotoPdf(string dir)
        {
            string ps = Path.Combine(dir, "photo.ps");
            File.WriteAllText(ps, "/row 1800 string def /y 0 def gsave 36 36 translate 540 720 scale 600 800 8 [600 0 0 -800 0 800] " +
                "{ 0 1 1799 { dup row exch rand 32 mod y 3 idiv add 3 index 7 idiv add 255 and put pop } for /y y 1 add def row } " +
                "false 3 colorimage grestore showpage /Helvetica findfont 24 scalefont setfont 72 700 moveto (Text) show showpage");
            string pdf = Path.Combine(dir, "photo.pdf");
            Run("gs", "-q", "-dBATCH", "-dNOPAUSE", "-sDEVICE=pdfwrite", "-dAutoFilterColorImages=false", "-dColorImageFilter=/FlateEncode", "-o", pdf, ps);
            return pdf;
        }

        // The text of a package's entries whose names end with the suffix, tags left out.
        public static string ZipText(string path, string suffix)
        {
            using (ZipArchive zip = ZipFile.OpenRead(path))
                return string.Concat(zip.Entries.Where(e => e.FullName.EndsWith(suffix))
                    .OrderBy(e => e.FullName.Length).ThenBy(e => e.FullName)
                    .Select(e => Regex.Replace(new StreamReader(e.Open()).ReadToEnd(), "<[^>]*>", " ")));
        }

        public static int ZipCount(string path, string pattern)
        {
            using (ZipArchive zip = ZipFile.OpenRead(path))
                return zip.Entries.Count(e => Regex.IsMatch(e.FullName, pattern));
        }

        public static string Run(string file, params string[] args)
        {
            return Tools.Run(file, args);
        }
    }

    // Tests that work in a folder of their own, removed after each test.
    public abstract class FolderTests : IDisposable
    {
        protected readonly string dir = Samples.Dir();

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        protected string Output(string name)
        {
            return Path.Combine(dir, name);
        }
    }
}
