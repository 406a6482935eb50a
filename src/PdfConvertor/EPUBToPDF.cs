/*
 * Loads an EPUB file through EpubLoadOptions and saves it as PDF with Aspose.PDF. Returns 0 on
 * success, or -1 after printing the exception message.
 */
using System;
using Aspose.Pdf;

namespace PdfConvertor
{
    class EPUBToPDF
    {
        public static int Convert(string input, string output)
        {
            int ret = 0;

            try
            {
                EpubLoadOptions epubLoadOptions = new EpubLoadOptions();
                Document doc = new Document(input, epubLoadOptions);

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
