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
                Document newDoc = new Document();

                int nPageCount = nEnd > doc.Pages.Count ? doc.Pages.Count : nEnd;
                string strText = "";

                // nEnd is capped at the page count. If nStart is above that cap, nothing is read,
                // the file holds only a line break, and the method returns 0.
                for (int i = nStart; i <= nPageCount; i++)
                {
                    TextAbsorber TA = new TextAbsorber();

                    TA.Visit(doc.Pages[i]);

                    strText += TA.Text;

                    ret++;
                }

                StreamWriter IO = new StreamWriter(output);
                IO.WriteLine(strText);
                IO.Close();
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
