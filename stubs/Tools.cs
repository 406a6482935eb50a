/*
 * Helpers shared by the stand-ins in this folder: they run Debian's tools (qpdf, poppler-utils,
 * ghostscript, LibreOffice headless) as processes, in a temporary folder of this process that is
 * removed when it exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Stubs
{
    internal static class Tools
    {
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "pdfconvertor-" + Guid.NewGuid().ToString("N"));

        static Tools()
        {
            Directory.CreateDirectory(Root);
            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
            {
                try { Directory.Delete(Root, true); } catch (IOException) { }
            };
        }

        // Mono with MONO_IOMAP=all reads backslashes as separators; the tools need slashes.
        public static string Native(string path)
        {
            return Path.GetFullPath(path.Replace('\\', '/'));
        }

        public static string TempFile(string extension)
        {
            return Path.Combine(Root, Guid.NewGuid().ToString("N") + extension);
        }

        public static string TempDir()
        {
            string dir = TempFile("");
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Runs a tool and returns what it printed; a non-zero exit throws with what it reported.
        public static string Run(string file, params string[] args)
        {
            var info = new ProcessStartInfo(file, string.Join(" ", args.Select(Quote)))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            using (Process process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(file + ": " + (error.Result + output).Trim());
                return output;
            }
        }

        private static string Quote(string arg)
        {
            return "\"" + arg.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }

        // A decrypted copy of a PDF; a wrong password throws.
        public static string OpenPdf(string path, string password)
        {
            string copy = TempFile(".pdf");
            Run("qpdf", "--warning-exit-0", "--password=" + (password ?? ""), "--decrypt", Native(path), copy);
            return copy;
        }

        public static int PageCount(string pdf)
        {
            return int.Parse(Run("qpdf", "--warning-exit-0", "--show-npages", pdf).Trim());
        }

        // A PDF of the given pages, each a (file, 1-based number) pair, in order.
        public static string SelectPages(IList<KeyValuePair<string, int>> pages)
        {
            if (pages.Count > 0 && pages.Select(p => p.Key).Distinct().Count() == 1 &&
                pages.Select(p => p.Value).SequenceEqual(Enumerable.Range(1, PageCount(pages[0].Key))))
                return pages[0].Key;
            var args = new List<string> { "--warning-exit-0", "--empty", "--pages" };
            foreach (var page in pages)
            {
                args.Add(page.Key);
                args.Add(page.Value.ToString());
            }
            args.Add("--");
            string output = TempFile(".pdf");
            args.Add(output);
            Run("qpdf", args.ToArray());
            return output;
        }

        // LibreOffice headless, with a profile of its own per call; format is what --convert-to takes.
        public static void Office(string input, string format, string output, string filter = null)
        {
            string dir = TempDir();
            string profile = TempDir();
            var args = new List<string> { "-env:UserInstallation=file://" + profile, "--headless", "--convert-to", format, "--outdir", dir };
            if (filter != null)
                args.Add("--infilter=" + filter);
            args.Add(input);
            try
            {
                Run("soffice", args.ToArray());
                string[] made = Directory.GetFiles(dir);
                if (made.Length == 0)
                    throw new InvalidOperationException("soffice could not convert " + Path.GetFileName(input) + " to " + format);
                File.Copy(made[0], Native(output), true);
            }
            finally
            {
                Directory.Delete(dir, true);
                Directory.Delete(profile, true);
            }
        }

        // An HTML page of the given body, converted by LibreOffice's Writer to the format.
        public static void WriterFromHtml(string body, string format, string output)
        {
            string html = Path.Combine(TempDir(), "text.html");
            File.WriteAllText(html, "<html><head><meta charset=\"utf-8\"/></head><body>" + body + "</body></html>");
            Office(html, format, output, "HTML (StarWriter)");
        }

        // Ghostscript draws one page of width by height points from PostScript, at 72 DPI for images.
        public static void DrawPage(string device, string output, float width, float height, string postscript)
        {
            Run("gs", "-q", "-dBATCH", "-dNOPAUSE", "-dSAFER", "-r72", "-sDEVICE=" + device, "-o", Native(output), "-c",
                string.Format(CultureInfo.InvariantCulture, "<< /PageSize [{0} {1}] >> setpagedevice {2} showpage", width, height, postscript));
        }

        public static string PageText(string pdf, int page)
        {
            return Run("pdftotext", "-q", "-enc", "UTF-8", "-f", page.ToString(), "-l", page.ToString(), pdf, "-").TrimEnd('\f');
        }
    }

    // The licence of each library stood in for: it refuses every licence.
    public abstract class RefusingLicense
    {
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException(GetType().Namespace + " stand-in: no licence is accepted.");
        }
    }

    // An Office file that LibreOffice exports to PDF with the given export filter.
    public abstract class OfficeFile
    {
        private readonly string path;
        private readonly string export;

        internal OfficeFile(string path, string export)
        {
            this.path = Tools.Native(path);
            this.export = export;
        }

        internal void SaveAsPdf(object output)
        {
            Tools.Office(path, "pdf:" + export, (string)output);
        }
    }
}
