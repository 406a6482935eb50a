/*
 * Loads an MHT web archive through MhtLoadOptions and saves the whole document as PDF with
 * Aspose.PDF. Returns 0 on success, or -1 after printing the exception message.
 */
using System;
using Aspose.Pdf;

namespace PdfConvertor
{
    class MHTTToPdf
    {
        public static int Convert(string input, string output, int nStart, int nEnd)
        {
            int ret = 0;

            try
            {
                MhtLoadOptions mhtLoadOptions = new MhtLoadOptions();
                Document doc = new Document(input, mhtLoadOptions);

                doc.Save(output);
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
