/*
 * Command-line entry point that converts one file into another format using Aspose or Spire
 * converters, chosen by the input and output file extensions. Main first checks that the first
 * argument equals an MD5 hash of a number derived from the current local hour and minute, and on a
 * mismatch it exits without output. It then reads the remaining positional arguments and
 * dispatches to one converter class. It reports on standard output as a message line followed by a
 * code: 1 for success, -1 for failure, 0 for a missing input file.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Runtime.CompilerServices;

namespace PdfConvertor
{
    class Program
    {
        public static StatusFile sf = new StatusFile();
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool checkPath(string s)
        {
            // Accepts an optional drive letter and colon, one or more slash-led word segments, and
            // at least one dot extension, so C:/docs/a.pdf matches but a path using backslashes
            // does not.
            var regex = new Regex(@"^([a-zA-Z]\:)?([\/]\w+)+(\.\w+)+$");
            var match = regex.Match(s);
            if (!match.Success)
            {
                return false;
            }
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Main(string[] args)
        {
            AsposeLicense.SetPdfLicense();
            // Lower-casing lets the caller send the hash in either letter case.
            string strhash = args[0].ToLower();
            // The salt changes every minute: at 10:30 it is 12476 + 7113*10 + 77*30 = 85916, so
            // the caller must hash the same value from the same local hour and minute.
            int salt = 12476 + 7113 * DateTime.Now.Hour + 77 * DateTime.Now.Minute;
            string hash = MD5.EncryptMD5(salt.ToString()).ToLower();
            if (hash.Equals(strhash))
            {
                // Positional arguments are input, password, output, quality, dpi, start page, end
                // page, image format and engine flag; all ten must be present, or indexing throws
                // outside the try block.
                string input = args[1];
                string password = args[2];
                string output = args[3];
                int startpage = Convert.ToInt32(args[6]);
                int endpage = Convert.ToInt32(args[7]);
                int quality = Convert.ToInt32(args[4]);
                int dpi = Convert.ToInt32(args[5]);
                string imgfmt = args[8];
                // Only the exact string "1" selects the Aspose converter where both engines exist;
                // anything else selects Spire.
                bool aspose = args[9] == "1";
                imgfmt = imgfmt.ToLower();

                if (!File.Exists(input))
                {
                    Console.WriteLine(input + "文件不存在！");
                    // A missing input prints code 0, distinct from the -1 failure code.
                    Console.WriteLine(0);
                    return;
                }
                // Lower-casing makes .PDF and .pdf route the same way; a name with no extension
                // gives an empty string and matches none of the named formats.
                string inputext = Path.GetExtension(input).ToLower();
                string outext = Path.GetExtension(output).ToLower();
                int ret = 0;

                try
                {

                if (inputext.Equals(".pdf"))
                {
                    AsposeLicense.SetPdfLicense();
                    if (outext.Equals(".doc") || outext.Equals(".docx") || outext.Equals(".rtf"))
                    {
                        // Spire receives the extension without its dot, e.g. ".docx" becomes
                        // "docx"; its result is not captured, so ret stays 0 and success is
                        // reported unless it throws.
                        if (aspose)
                            ret = PDFToDoc.Convert(input, password, output, startpage, endpage);
                        else SpireTransPDF.Convert(input, password, output, startpage, endpage, outext.Remove(0, 1));
                    }
                    else if (outext.Equals(".xls") || outext.Equals(".xlsx"))
                    {
                        // The Spire path always requests xlsx, even for a .xls output name.
                        if (aspose)
                            ret = PdfToXLS.Convert(input, password, output, startpage, endpage);
                        else SpireTransPDF.Convert(input, password, output, startpage, endpage, "xlsx");
                    }
                    else if (outext.Equals(".xps"))
                    {
                        ret = PdfToXPS.Convert(input, password, output, startpage, endpage);
                    }
                    else if (outext.Equals(".ppt") || outext.Equals(".pptx"))
                    {
                        ret = PdfToPPT.Convert(input, password, output, startpage, endpage);
                    }
                    else if (outext.Equals(".xml"))
                    {
                        ret = PdfToXML.Convert(input, password, output, startpage, endpage);
                    }
                    else if (outext.Equals(".svg"))
                    {
                        ret = PdfToSVG.Convert(input, password, output, startpage, endpage);
                    }
                    else if (outext.Equals(".txt"))
                    {
                        ret = PdfToTxt.Convert(input, password, output, startpage, endpage);
                    }
                    else if (outext.Equals(".epub"))
                    {
                        ret = PdfToEPUB.Convert(input, password, output, startpage, endpage);
                    }
                    else if (outext.Equals(".pdfa"))
                    {
                        ret = PdfToPDFA.Convert(input, password, output, startpage, endpage);
                    }
                    else if (outext.Equals(".html"))
                    {
                        ret = PdfToHTML.Convert(input, password, output, startpage, endpage);
                    }
                    else if (outext.Equals(".pdf"))
                    {
                        // A PDF-to-PDF request recompresses images using the quality and dpi
                        // arguments.
                        ret = ShrinkImages.Convert(input, password, output, startpage, endpage, quality, dpi);
                    }
                    else if (imgfmt.Equals("jpg") || imgfmt.Equals("png") || imgfmt.Equals("bmp") || imgfmt.Equals("gif") || imgfmt.Equals("tif"))
                    {
                        // Reached only when the output extension matched none of the formats
                        // above, so the image type comes from the format argument, not the output
                        // path.
                        if (aspose)
                            ret = PdfToImg.Convert(input, password, output, startpage, endpage, dpi, imgfmt);
                        else SpireTransPDF.Convert2Img(input, password, output, startpage, endpage, dpi, imgfmt);
                    }
                }
                else if (inputext.Equals(".dwg"))
                {
                    // Inputs other than PDF ignore the password, page range, quality and format
                    // arguments.
                    AsposeLicense.SetCADLicense();
                    ret = CadExport.CadExportToPdf(input, output, 0, true, 500, 500);
                }
                else if (inputext.Equals(".epub"))
                {
                    AsposeLicense.SetPdfLicense();
                    ret = EPUBToPDF.Convert(input, output);
                }
                else
                {
                    ret = OtherToPDF.Convert(input, output);
                }
                // Only -1 counts as failure; any other return value, including 0 left by the Spire
                // paths, prints success.
                Console.WriteLine(ret == -1 ? "Conversion Fails!" : "Conversion Succeeds!");
                Console.WriteLine(ret == -1 ? -1 : 1);
                }
                catch
                {
                    // A thrown exception reports the same -1 code as a returned failure.
                    Console.WriteLine("Conversion Fails!");
                    Console.WriteLine(-1);
                }
            }
        }
    }
}
