/*
 * Uses Spire.PDF to copy a page range of a PDF into a new document that is saved in another
 * format, or to render pages as images. Each public method calls InitLicense first and then loads
 * the input with its password. Page numbers arrive 1-based and are turned into Spire's 0-based
 * indexes. Nothing is returned: errors are printed to the console and swallowed, so callers can't
 * tell success from failure.
 */
using System;
using System.IO;
using Spire.Pdf;
using System.Windows.Forms;
using Spire.License;

namespace PdfConvertor
{
    class SpireTransPDF
    {
        public static void InitLicense()
        {
            // Sets the licence key from the decrypted text on every call, so each entry point
            // works without any setup beforehand.
            LicenseProvider.SetLicenseKey(Encryption.DesDecrypt("ENCRYPTED_SPIRE_LICENSE_PLACEHOLDER", "ENCRYPTION_KEY_PLACEHOLDER"));
        }

        public static void Convert(string input, string password, string output, int nStart, int nEnd, string format)
        {
            PdfDocument doc = null;
            PdfDocument newPDF = null;
            try
            {
                InitLicense();

                doc = new PdfDocument();
                newPDF = new PdfDocument();

                doc.LoadFromFile(input, password);

                int nLastPage = nEnd > doc.Pages.Count ? doc.Pages.Count : nEnd;

                // For nStart 2 and nEnd 4 on a 10-page file, indexes 1 to 3 are copied. An nEnd
                // above the page count is capped at the last page.
                for (int i = nStart - 1; i <= nLastPage - 1; i++)
                {
                    // Each selected page is drawn as a template onto a new page of the same size
                    // with zero margins, so newPDF holds only the chosen range.
                    PdfPageBase page = newPDF.Pages.Add(doc.Pages[i].Size, new Spire.Pdf.Graphics.PdfMargins(0f));
                    doc.Pages[i].CreateTemplate().Draw(page, new System.Drawing.PointF(0f, 0f));
                }

                // A format not listed here saves nothing, but both documents are still closed.
                switch (format)
                {
                    case "docx":
                        newPDF.SaveToFile(output, FileFormat.DOCX);
                        break;
                    case "xps":
                    case "oxps":
                        newPDF.SaveToFile(output, FileFormat.XPS);
                        break;
                    case "ppt":
                        newPDF.SaveToFile(output, FileFormat.PPTX);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                newPDF?.Close();
                doc?.Close();
            }
        }

        public static void Convert2Img(string input, string password, string output, int nStart, int nEnd, int nDPI, string imgNameFormat)
        {
            PdfDocument doc = null;
            try
            {
                InitLicense();

                doc = new PdfDocument();

                doc.LoadFromFile(input, password);

                int nLastPage = nEnd > doc.Pages.Count ? doc.Pages.Count : nEnd;

                for (int i = nStart - 1; i <= nLastPage - 1; i++)
                {
                    // The file name uses the 1-based page number, so index 0 becomes
                    // "output/1.jpg", the same name PdfToImg gives that page.
                    string dir = string.Format("{0}/{1}.{2}", output, i + 1, imgNameFormat);
                    // The using block disposes each rendered bitmap after its page. A format that
                    // matches no branch is rendered but not saved.
                    using (System.Drawing.Image image = doc.SaveAsImage(i, nDPI, nDPI))
                    {
                        if (imgNameFormat.Equals("jpg"))
                        {
                            image.Save(dir, System.Drawing.Imaging.ImageFormat.Jpeg);
                        }
                        else if (imgNameFormat.Equals("png"))
                        {
                            image.Save(dir, System.Drawing.Imaging.ImageFormat.Png);
                        }
                        else if (imgNameFormat.Equals("gif"))
                        {
                            image.Save(dir, System.Drawing.Imaging.ImageFormat.Gif);
                        }
                        else if (imgNameFormat.Equals("bmp"))
                        {
                            image.Save(dir, System.Drawing.Imaging.ImageFormat.Bmp);
                        }
                        else if (imgNameFormat.Equals("tif"))
                        {
                            image.Save(dir, System.Drawing.Imaging.ImageFormat.Tiff);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                doc?.Close();
            }
        }

        public static void MergePDF()
        {
            try
            {
                InitLicense();

                FileStream fs = new FileStream("testdoc.txt", FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);
                do
                {

                } while (sr.ReadLine() != null);
                sr.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
