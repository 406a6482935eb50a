using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Stubs;
using Xunit;

namespace PdfConvertor.Tests
{
    // Each converter that Program.Main calls for a PDF input, on pages 2 to 3 of a 3-page PDF.
    public class PdfConversionTests : FolderTests
    {
        private static string[] Lines(string text)
        {
            return text.Split('\n', '\r', '\f').Select(line => line.Trim()).Where(line => line.Length > 0).ToArray();
        }

        private static void HoldsPagesTwoAndThree(string text)
        {
            text = Regex.Replace(text, @"\s+", " ");
            Assert.Contains("Bravo two", text);
            Assert.Contains("Charlie three", text);
            Assert.True(text.IndexOf("Bravo two") < text.IndexOf("Charlie three"));
            Assert.DoesNotContain("Alpha", text);
        }

        [Fact]
        public void TxtHoldsTheChosenPagesTextInOrder()
        {
            string output = Output("out.txt");

            Assert.Equal(2, PdfToTxt.Convert(Samples.Pdf(dir), "", output, 2, 3));

            Assert.Equal(new[] { "Bravo two", "Charlie three" }, Lines(File.ReadAllText(output)));
        }

        [Fact]
        public void WrongPasswordGivesMinusOne()
        {
            string encrypted = Output("locked.pdf");
            Samples.Run("qpdf", "--encrypt", "user", "owner", "256", "--", Samples.Pdf(dir), encrypted);

            Assert.Equal(-1, PdfToTxt.Convert(encrypted, "wrong", Output("out.txt"), 1, 3));
            Assert.Equal(-1, ShrinkImages.Convert(encrypted, "wrong", Output("small.pdf"), 1, 3, 50, 75));
            Assert.Equal(3, PdfToTxt.Convert(encrypted, "user", Output("out.txt"), 1, 3));
        }

        [Fact]
        public void FirstPageZeroFailsAndLastPagePastTheCountIsCapped()
        {
            string input = Samples.Pdf(dir);

            Assert.Equal(-1, PdfToTxt.Convert(input, "", Output("zero.txt"), 0, 3));
            Assert.Equal(2, PdfToTxt.Convert(input, "", Output("capped.txt"), 2, 10));
            Assert.Equal(0, PdfToImg.Convert(input, "", dir, 3, 10, 36, "png"));
            Assert.True(File.Exists(Output("3.png")));
            Assert.False(File.Exists(Output("4.png")));
        }

        [Fact]
        public void DocxHoldsEachChosenPageOnAPageOfItsOwn()
        {
            string output = Output("out.docx");

            Assert.Equal(0, PDFToDoc.Convert(Samples.Pdf(dir), "", output, 2, 3));

            string pdf = Output("docx.pdf");
            Tools.Office(output, "pdf", pdf);
            Assert.Equal(2, Tools.PageCount(pdf));
            Assert.Contains("Bravo two", Tools.PageText(pdf, 1));
            Assert.DoesNotContain("Charlie three", Tools.PageText(pdf, 1));
            Assert.Contains("Charlie three", Tools.PageText(pdf, 2));
        }

        [Fact]
        public void XlsxCellsHoldTheChosenPagesText()
        {
            string output = Output("out.xlsx");

            Assert.Equal(0, PdfToXLS.Convert(Samples.Pdf(dir), "", output, 2, 3));

            HoldsPagesTwoAndThree(Samples.ZipText(output, "sharedStrings.xml"));
            Assert.Equal(1, Samples.ZipCount(output, @"^xl/worksheets/sheet\d+\.xml$"));
        }

        [Fact]
        public void XpsHasOneFixedPageAChosenPage()
        {
            string output = Output("out.xps");

            Assert.Equal(0, PdfToXPS.Convert(Samples.Pdf(dir), "", output, 2, 3));

            Assert.Equal(2, Samples.ZipCount(output, @"\.fpage$"));
        }

        [Fact]
        public void PptxHasOneSlideAChosenPage()
        {
            string output = Output("out.pptx");

            Assert.Equal(0, PdfToPPT.Convert(Samples.Pdf(dir), "", output, 2, 3));

            Assert.Equal(2, Samples.ZipCount(output, @"^ppt/slides/slide\d+\.xml$"));
            HoldsPagesTwoAndThree(Samples.ZipText(output, ".xml"));
        }

        [Fact]
        public void XmlHoldsTheChosenPagesText()
        {
            string output = Output("out.xml");

            Assert.Equal(0, PdfToXML.Convert(Samples.Pdf(dir), "", output, 2, 3));

            XDocument xml = XDocument.Load(output);
            Assert.Equal(2, xml.Descendants("page").Count());
            HoldsPagesTwoAndThree(xml.Root.Value);
        }

        [Fact]
        public void SvgDrawsTheChosenPagesText()
        {
            string output = Output("out.svg");

            Assert.Equal(0, PdfToSVG.Convert(Samples.Pdf(dir), "", output, 2, 3));

            // The text is drawn as glyphs: one use of a glyph a character of "Bravo two" and "Charlie three".
            XNamespace svg = "http://www.w3.org/2000/svg";
            var pages = new[] { output, Output("out_2.svg") }.Select(XDocument.Load).ToList();
            Assert.Equal(new[] { 9, 13 }, pages.Select(page => page.Descendants(svg + "use").Count()));
            Assert.Empty(pages.SelectMany(page => page.Descendants(svg + "pageSet")));
            Assert.False(File.Exists(Output("out_3.svg")));
        }

        [Fact]
        public void EpubHoldsTheChosenPagesText()
        {
            string output = Output("out.epub");

            Assert.Equal(0, PdfToEPUB.Convert(Samples.Pdf(dir), "", output, 2, 3));

            HoldsPagesTwoAndThree(Samples.ZipText(output, "html"));
        }

        [Fact]
        public void PdfaIsPartOneConformanceBWithItsLog()
        {
            string output = Output("out.pdfa");

            Assert.Equal(0, PdfToPDFA.Convert(Samples.Pdf(dir), "", output, 2, 3));

            string pdf = File.ReadAllText(output);
            Assert.Matches("pdfaid:part=['\"]1['\"]", pdf);
            Assert.Matches("pdfaid:conformance=['\"]B['\"]", pdf);
            Assert.True(File.Exists(Output("out_PDFA.pdf")));
        }

        [Fact]
        public void HtmlHoldsTheChosenPagesText()
        {
            string output = Output("out.html");

            Assert.Equal(0, PdfToHTML.Convert(Samples.Pdf(dir), "", output, 2, 3));

            HoldsPagesTwoAndThree(File.ReadAllText(output));

            string photo = Output("photo.html");
            Assert.Equal(0, PdfToHTML.Convert(Samples.PhotoPdf(dir), "", photo, 1, 2));
            string image = Regex.Match(File.ReadAllText(photo), "<img[^>]* src=\"([^\"]+)\"").Groups[1].Value;
            Assert.True(File.Exists(Output(Path.GetFileName(image))), image);
        }

        [Fact]
        public void ShrinkImagesMakesAPdfWithALargeImageSmaller()
        {
            string output = Output("small.pdf");
            string input = Samples.PhotoPdf(dir);

            Assert.Equal(1, ShrinkImages.Convert(input, "", output, 1, 2, 50, 75));

            Assert.True(new FileInfo(output).Length < new FileInfo(input).Length);
            Assert.Equal("2", Samples.Run("qpdf", "--show-npages", output).Trim());
        }

        [Fact]
        public void ImagesAreOneFileAPageOfThePageSize()
        {
            string input = Samples.Pdf(dir);

            Assert.Equal(0, PdfToImg.Convert(input, "", dir, 1, 2, 72, "png"));
            Assert.Equal(0, PdfToImg.Convert(input, "", dir, 2, 2, 36, "tif"));

            foreach (string name in new[] { "1.png", "2.png" })
                using (var image = Image.FromFile(Output(name)))
                    Assert.Equal(new Size(595, 842), image.Size);
            using (var image = Image.FromFile(Output("2.tif")))
            {
                Assert.Equal(new Size(298, 421), image.Size);
                Assert.Equal(1, image.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page));
            }
            Assert.False(File.Exists(Output("3.png")));
        }
    }
}
