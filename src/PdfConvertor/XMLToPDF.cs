/*
 * Binds an XML file into a new Aspose PDF document and saves it to the output path, returning 0 on
 * success and -1 on error.
 */
using System;
using System.Drawing.Imaging;

namespace PdfConvertor
{
    class XMLToPdf
    {
        public static int Convert(String input, String output)
        {
            int ret = 0;
            // Any failure in binding, the id lookups and their casts, or saving is caught, its
            // message printed, and -1 returned.
            try
            {
                Aspose.Pdf.Document document = new Aspose.Pdf.Document();
                document.BindXml(input);
                Aspose.Pdf.Page page = (Aspose.Pdf.Page)document.GetObjectById("/Document/Page[0]/Paragraphs/Paragraph[0]/Text");
                Aspose.Pdf.Text.TextSegment segment = (Aspose.Pdf.Text.TextSegment)document.GetObjectById("/Document/Page[0]/Paragraphs/Paragraph[0]/Text/TextSegment[0]");
                Aspose.Pdf.Text.TextSegment segment1 = (Aspose.Pdf.Text.TextSegment)document.GetObjectById("SEGMENT1_ID");
                document.Save(output);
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
