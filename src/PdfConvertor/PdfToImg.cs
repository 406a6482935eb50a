/*
 * Renders a range of PDF pages to one image file per page with Aspose.PDF devices, at the given
 * resolution. The range is 1-based; nEnd is capped at the page count, while nStart is used as
 * given. Returns 0 on success, or -1 after printing any exception.
 */
using System.IO;
using Aspose.Pdf;
using Aspose.Pdf.Devices;

namespace PdfConvertor
{
    class PdfToImg
    {
        public static int Convert(string input, string password, string output, int nStart, int nEnd, int nDPI, string imgNameFormat)
        {
            int ret = 0;
            FileStream stream = null;

            try
            {
                string ext = imgNameFormat.ToLower();

                Document doc = new Document(input, password);

                // For a 10-page file with nStart 3 and nEnd 50, the cap gives 10 and pages 3 to 10
                // are written. If nStart is above the cap, the loop writes nothing.
                int nLastPage = nEnd > doc.Pages.Count ? doc.Pages.Count : nEnd;

                for (int nPage = nStart; nPage <= nLastPage; nPage++)
                {
                    // Files are named by page number: output "out", page 3 and format "png" give
                    // "out/3.png". The file is created before the format is checked, so a format
                    // that matches no branch leaves an empty file.
                    stream = new FileStream(string.Format("{0}/{1}.{2}", output, nPage, imgNameFormat), FileMode.Create);
                    Resolution res = new Resolution(nDPI);
                    // The format is matched exactly and case-sensitively, so "PNG" matches no
                    // branch.
                    if (imgNameFormat.Equals("jpg"))
                    {
                        JpegDevice jpegDevice = new JpegDevice(res, nDPI);


                        jpegDevice.Process(doc.Pages[nPage], stream);
                    }
                    else if (imgNameFormat.Equals("png"))
                    {
                        PngDevice pngDevice = new PngDevice(res);

                        pngDevice.Process(doc.Pages[nPage], stream);
                    }
                    else if (imgNameFormat.Equals("gif"))
                    {
                        GifDevice gifDevice = new GifDevice(res);

                        gifDevice.Process(doc.Pages[nPage], stream);
                    }
                    else if (imgNameFormat.Equals("bmp"))
                    {
                        BmpDevice bmpDevice = new BmpDevice(res);

                        bmpDevice.Process(doc.Pages[nPage], stream);
                    }
                    else if (imgNameFormat.Equals("tif"))
                    {
                        TiffDevice tifDevice = new TiffDevice(res);

                        tifDevice.Process(doc, nPage, nPage + 1, stream);
                    }

                    stream.Close();
                }
            }
            catch (System.Exception e)
            {
                stream?.Close();
                ret = -1;
                System.Console.WriteLine(e.Message);
            }

            return ret;
        }
    }
}
