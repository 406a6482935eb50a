using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text;
using Stubs;
using Xunit;

namespace PdfConvertor.Tests
{
    // The jobs whose input is no PDF: EPUB, DWG and Office files to PDF.
    public class OtherToPdfTests : FolderTests
    {
        private static void Add(ZipArchive zip, string name, string text)
        {
            using (var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
                writer.Write(text);
        }

        [Fact]
        public void EpubGivesAPdfOfItsChaptersInSpineOrder()
        {
            string input = Output("book.epub");
            using (ZipArchive zip = ZipFile.Open(input, ZipArchiveMode.Create))
            {
                Add(zip, "mimetype", "application/epub+zip");
                Add(zip, "META-INF/container.xml", "<container version=\"1.0\" xmlns=\"urn:oasis:names:tc:opendocument:xmlns:container\">" +
                    "<rootfiles><rootfile full-path=\"OEBPS/content.opf\" media-type=\"application/oebps-package+xml\"/></rootfiles></container>");
                Add(zip, "OEBPS/content.opf", "<package xmlns=\"http://www.idpf.org/2007/opf\" version=\"2.0\"><manifest>" +
                    "<item id=\"a\" href=\"a.xhtml\" media-type=\"application/xhtml+xml\"/><item id=\"b\" href=\"text/b.xhtml\" media-type=\"application/xhtml+xml\"/>" +
                    "</manifest><spine><itemref idref=\"b\"/><itemref idref=\"a\"/></spine></package>");
                Add(zip, "OEBPS/a.xhtml", "<html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>A</title></head><body><p>Second chapter text</p></body></html>");
                Add(zip, "OEBPS/text/b.xhtml", "<html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>B</title></head><body><h1>First chapter</h1><p>Opening words</p></body></html>");
            }
            string output = Output("book.pdf");

            Assert.Equal(0, EPUBToPDF.Convert(input, output));

            string text = Samples.Run("pdftotext", output, "-");
            Assert.Contains("Opening words", text);
            Assert.True(text.IndexOf("First chapter") < text.IndexOf("Second chapter text"));
        }

        [Fact]
        public void DwgGivesAPageOfTheOptionsSizeAndAnythingElseMinusOne()
        {
            string input = Output("drawing.dwg");
            File.WriteAllBytes(input, Encoding.ASCII.GetBytes("AC1032\0\0\0\0\0\0"));
            string output = Output("drawing.pdf");

            Assert.Equal(0, CadExport.CadExportToPdf(input, output, 0, true, 500, 500));

            string info = Samples.Run("pdfinfo", output);
            Assert.Matches(@"Pages:\s+1\n", info);
            Assert.Matches(@"Page size:\s+500 x 500 pts", info);
            Samples.Run("pdftoppm", "-png", "-r", "9", "-singlefile", output, Output("page"));
            using (var page = new Bitmap(Output("page.png")))
                Assert.Equal(Color.Black.ToArgb(), page.GetPixel(30, 30).ToArgb());

            File.WriteAllText(input, "no drawing");
            Assert.Equal(-1, CadExport.CadExportToPdf(input, Output("text.pdf"), 0, true, 500, 500));
            Assert.False(File.Exists(Output("text.pdf")));
        }

        [Fact]
        public void DocxGoesThroughWordToAPdfOfItsText()
        {
            string text = Output("letter.txt");
            File.WriteAllText(text, "Dear reader, this is the letter.");
            string input = Output("letter.docx");
            Tools.Office(text, "docx:MS Word 2007 XML", input);
            string output = Output("letter.pdf");

            Assert.Equal(0, OtherToPDF.Convert(input, output));

            Assert.Contains("Dear reader, this is the letter.", Samples.Run("pdftotext", output, "-"));
        }

        [Fact]
        public void PptxStopsAtTheSlidesLicence()
        {
            string input = Output("slides.pptx");
            File.WriteAllText(input, "");
            string output = Output("slides.pdf");

            Assert.Equal(-1, OtherToPDF.Convert(input, output));

            Assert.False(File.Exists(output));
        }
    }
}
