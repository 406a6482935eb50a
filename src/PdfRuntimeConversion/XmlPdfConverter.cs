/*
 * Loads an XML description into a new Aspose.PDF document, fetches objects by id, and saves it;
 * any exception becomes a printed message and a -1 result.
 */
using System;
using System.Runtime.CompilerServices;

namespace PdfRuntimeConversion
{
    internal class XmlPdfConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ConvertXmlToPdf(string xmlPath, string pdfPath)
        {
            // Stays 0 unless the catch block runs.
            int result = 0;
            try
            {
                global::Aspose.Pdf.Document document = new global::Aspose.Pdf.Document();
                // Must come before GetObjectById, since the objects being looked up come from this
                // XML.
                document.BindXml(xmlPath);
                // If this id holds something other than a Page, the cast throws and the catch
                // turns that into -1.
                global::Aspose.Pdf.Page page = (global::Aspose.Pdf.Page)document.GetObjectById(lLQ2ohSEnwRokCMmcF.ipaTR1MUfYr0iVtVT2.c7sGt7rgSg(3248));
                global::Aspose.Pdf.Text.TextSegment textSegment = (global::Aspose.Pdf.Text.TextSegment)document.GetObjectById(lLQ2ohSEnwRokCMmcF.ipaTR1MUfYr0iVtVT2.c7sGt7rgSg(3274));
                global::Aspose.Pdf.Text.TextSegment textSegment2 = (global::Aspose.Pdf.Text.TextSegment)document.GetObjectById(lLQ2ohSEnwRokCMmcF.ipaTR1MUfYr0iVtVT2.c7sGt7rgSg(3294));
                document.Save(pdfPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                result = -1;
            }
            return result;
        }
    }
}
