/*
 * Extracts the text of a 1-based page range with TextAbsorber and writes it, joined in page order,
 * to one text file. Returns the number of pages read, or -1 after printing any exception.
 */
using Aspose.Pdf;
using Aspose.Pdf.Text;
using System;
using System.IO;

namespace PdfConvertor
{
    class PdfToTxt
    {
        public static int Convert(string input, string password, string output, int nStart, int nEnd)
        {
            int ret = 0;

            try
            {
                Document doc = new Document(input, password);

                int nLastPage = nEnd > doc.Pages.Count ? doc.Pages.Count : nEnd;
                string strText = "";

                // nEnd is capped at the page count. If nStart is above that cap, nothing is read,
                // the file holds only a line break, and the method returns 0.
                for (int i = nStart; i <= nLastPage; i++)
                {
                    TextAbsorber absorber = new TextAbsorber();

                    absorber.Visit(doc.Pages[i]);

                    strText += absorber.Text;

                    ret++;
                }

                StreamWriter writer = new StreamWriter(output);
                writer.WriteLine(strText);
                writer.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                ret = -1;
            }

            return ret;
        }
    }
}
