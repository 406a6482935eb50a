/*
 * Applies a licence to the Aspose libraries from text returned by Encryption.DesDecrypt, handed to
 * each library as a UTF-8 MemoryStream. SetTotalLicense covers Cells, PDF, Slides and Words in one
 * call. Each Set...License method covers a single library, including CAD, which SetTotalLicense
 * leaves out. Nothing is caught here, so any exception from decryption or SetLicense reaches the
 * caller.
 */
using System.IO;
using System.Text;

namespace PdfConvertor
{
    class AsposeLicense
    {
        public static void SetTotalLicense()
        {
            string strLicenseData = Encryption.DesDecrypt("ENCRYPTED_ASPOSE_LICENSE_PLACEHOLDER", "ENCRYPTION_KEY_PLACEHOLDER");
            MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(strLicenseData));

            Aspose.Cells.License cellLicense = new Aspose.Cells.License();
            Aspose.Pdf.License pdfLicense = new Aspose.Pdf.License();
            Aspose.Slides.License slidesLicense = new Aspose.Slides.License();
            Aspose.Words.License wordLicense = new Aspose.Words.License();

            // The four libraries share one stream. Reading the licence moves the stream position,
            // so it is reset to 0 before the next library reads it.
            cellLicense.SetLicense(stream);
            stream.Position = 0;
            pdfLicense.SetLicense(stream);
            stream.Position = 0;
            slidesLicense.SetLicense(stream);
            stream.Position = 0;
            wordLicense.SetLicense(stream);
        }

        /// <summary>
        /// Each single-library method decrypts the text again. Calling several of them repeats the
        /// work of SetTotalLicense one library at a time.
        /// </summary>
        public static void SetCellsLicense()
        {
            string strLicenseData = Encryption.DesDecrypt("ENCRYPTED_ASPOSE_LICENSE_PLACEHOLDER", "ENCRYPTION_KEY_PLACEHOLDER");
            MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(strLicenseData));

            Aspose.Cells.License cellLicense = new Aspose.Cells.License();
            cellLicense.SetLicense(stream);
        }

        public static void SetPdfLicense()
        {
            string strLicenseData = Encryption.DesDecrypt("ENCRYPTED_ASPOSE_LICENSE_PLACEHOLDER", "ENCRYPTION_KEY_PLACEHOLDER");
            MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(strLicenseData));

            Aspose.Pdf.License pdfLicense = new Aspose.Pdf.License();
            pdfLicense.SetLicense(stream);
        }

        public static void SetSlidesLicense()
        {
            string strLicenseData = Encryption.DesDecrypt("ENCRYPTED_ASPOSE_LICENSE_PLACEHOLDER", "ENCRYPTION_KEY_PLACEHOLDER");
            MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(strLicenseData));

            Aspose.Slides.License slidesLicense = new Aspose.Slides.License();
            slidesLicense.SetLicense(stream);
        }

        public static void SetWordsLicense()
        {
            string strLicenseData = Encryption.DesDecrypt("ENCRYPTED_ASPOSE_LICENSE_PLACEHOLDER", "ENCRYPTION_KEY_PLACEHOLDER");
            MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(strLicenseData));

            Aspose.Words.License wordLicense = new Aspose.Words.License();
            wordLicense.SetLicense(stream);
        }

        public static void SetCADLicense()
        {
            string strLicenseData = Encryption.DesDecrypt("ENCRYPTED_ASPOSE_LICENSE_PLACEHOLDER", "ENCRYPTION_KEY_PLACEHOLDER");
            MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(strLicenseData));

            Aspose.CAD.License cadLicense = new Aspose.CAD.License();
            cadLicense.SetLicense(stream);
        }
    }
}
