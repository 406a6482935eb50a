using System.IO;
using System.Linq;
using Xunit;

namespace PdfConvertor.Tests
{
    public class PdfConversionTests
    {
        private readonly string dir = Samples.Dir();

        private static string[] Lines(string text)
        {
            return text.Split('\n', '\r', '\f').Select(line => line.Trim()).Where(line => line.Length > 0).ToArray();
        }

        [Fact]
        public void TxtHoldsTheChosenPagesTextInOrder()
        {
            string output = Path.Combine(dir, "out.txt");

            Assert.Equal(2, PdfToTxt.Convert(Samples.Pdf(dir), "", output, 2, 3));

            Assert.Equal(new[] { "Bravo page", "Charlie page" }, Lines(File.ReadAllText(output)));
        }

        [Fact]
        public void WrongPasswordGivesMinusOne()
        {
            string encrypted = Path.Combine(dir, "locked.pdf");
            Samples.Run("qpdf", "--encrypt", "user", "owner", "256", "--", Samples.Pdf(dir), encrypted);

            Assert.Equal(-1, PdfToTxt.Convert(encrypted, "wrong", Path.Combine(dir, "out.txt"), 1, 3));
            Assert.Equal(3, PdfToTxt.Convert(encrypted, "user", Path.Combine(dir, "out.txt"), 1, 3));
        }
    }
}
