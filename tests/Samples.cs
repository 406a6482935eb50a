using System;
using System.IO;
using System.Linq;
using Stubs;

namespace PdfConvertor.Tests
{
    // Input files made for the tests, in a folder of their own.
    static class Samples
    {
        public static readonly string[] PageTexts = { "Alpha page", "Bravo page", "Charlie page" };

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

        public static string Run(string file, params string[] args)
        {
            return Tools.Run(file, args);
        }
    }
}
