/*
 * Converts CAD drawings into PDF, several image formats or a re-saved drawing file, using
 * Aspose.CAD. Every method loads the input with Image.Load. The PDF and image paths pass a
 * CadRasterizationOptions built by SetOptions into the save options for that format. Failures
 * never escape: any exception is printed to the console and turned into a return value of -1,
 * while 0 means the file was saved. CadExportToPdf is static, but dwgTodxf and Cad2Image need an
 * instance.
 */
using Aspose.CAD;
using Aspose.CAD.FileFormats.Cad;
using Aspose.CAD.FileFormats.Cad.CadTables;
using Aspose.CAD.ImageOptions;
using System;
using System.IO;

namespace PdfConvertor
{
    class CadExport
    {
        public static int CadExportToPdf(string files, string outFile, int backColor, bool bObjColor, int width, int height)
        {
            int ret = 0;
            CadImage image = null;
            try
            {
                // The cast to CadImage throws when the loaded file is not a CAD image, and the
                // catch below turns that into -1. Every text style's primary font is then set to
                // "simsun.ttc", so all styled text in the PDF is drawn with that one font.
                image = (CadImage)Image.Load(files);
                foreach (var style in image.Styles)
                    ((CadStyleTableObject)style).PrimaryFontName = "simsun.ttc";

                CadRasterizationOptions cadRasterOpt = new CadRasterizationOptions();
                SetOptions(ref cadRasterOpt, backColor, bObjColor, width, height);
                PdfOptions pdfOptions = new PdfOptions();
                pdfOptions.VectorRasterizationOptions = cadRasterOpt;

                image.Save(outFile, pdfOptions);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                ret = -1;
            }
            finally
            {
                image?.Dispose();
            }
            return ret;
        }

        /// <summary>
        /// Saves with no options object, so the background, page size, layout and colour settings
        /// of SetOptions don't apply here.
        /// </summary>
        public int dwgTodxf(string files, string outFile)
        {
            int ret = 0;
            Image image = null;
            try
            {
                image = Aspose.CAD.Image.Load(files);
                image.Save(outFile);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                ret = -1;
            }
            finally
            {
                image?.Dispose();
            }
            return ret;
        }

        public int Cad2Image(string files, string outFile, int backColor, bool bObjColor, int width, int height)
        {
            int ret = 0;
            Image image = null;
            try
            {
                image = Aspose.CAD.Image.Load(files);

                CadRasterizationOptions cadRasterOpt = new CadRasterizationOptions();
                SetOptions(ref cadRasterOpt, backColor, bObjColor, width, height);


                // The extension is lower-cased, so "Out.PNG" takes the PNG branch. Only ".tif"
                // selects TIFF, so a ".tiff" name falls through to the default case.
                switch (System.IO.Path.GetExtension(outFile).ToLower())
                {
                    case ".jpg":
                    case ".jpeg":
                        JpegOptions jpgOptions = new JpegOptions();
                        jpgOptions.VectorRasterizationOptions = cadRasterOpt;
                        image.Save(outFile, jpgOptions);
                        break;

                    case ".bmp":
                        BmpOptions bmpOptions = new BmpOptions();
                        bmpOptions.VectorRasterizationOptions = cadRasterOpt;
                        image.Save(outFile, bmpOptions);
                        break;

                    case ".png":
                        PngOptions pngOptions = new PngOptions();
                        pngOptions.VectorRasterizationOptions = cadRasterOpt;
                        image.Save(outFile, pngOptions);
                        break;

                    case ".tif":
                        TiffOptions tiffOptions = new TiffOptions(Aspose.CAD.FileFormats.Tiff.Enums.TiffExpectedFormat.Default);
                        tiffOptions.VectorRasterizationOptions = cadRasterOpt;
                        image.Save(outFile, tiffOptions);
                        break;

                    case ".wmf":
                        WmfOptions wmfOptions = new WmfOptions();
                        wmfOptions.VectorRasterizationOptions = cadRasterOpt;
                        image.Save(outFile, wmfOptions);
                        break;

                    case ".svg":
                        SvgOptions svgOptions = new SvgOptions();
                        svgOptions.VectorRasterizationOptions = cadRasterOpt;

                        image.Save(outFile, svgOptions);
                        break;

                    // An unlisted extension throws before anything is saved, and the catch turns
                    // it into -1.
                    default:
                        throw new Exception("unsupport image file !");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                ret = -1;
            }
            finally
            {
                image?.Dispose();
            }
            return ret;
        }


        /// <summary>
        /// Reads backColor as 0xRRGGBB and ignores the top byte. For 0x00FF8000: red = 0xFF0000
        /// &gt;&gt; 16 = 255, green = 0x8000 &gt;&gt; 8 = 128, blue = 0.
        /// </summary>
        private static void SetOptions(ref CadRasterizationOptions cadRasterOpt, int backColor, bool bObjColor, int width, int height)
        {
            int blue = (backColor & 0x000000FF);
            int red = (backColor & 0x00FF0000);
            red >>= 16;
            int green = (backColor & 0x0000FF00);
            green >>= 8;
            cadRasterOpt.BackgroundColor = Aspose.CAD.Color.FromArgb(red, green, blue);
            // width and height become the page size as given, with no checks. Only the "Model"
            // layout is drawn and scaling is turned off, so other layouts never appear in the
            // output.
            cadRasterOpt.PageWidth = width;
            cadRasterOpt.PageHeight = height;
            cadRasterOpt.Layouts = new[] { "Model" };
            cadRasterOpt.UnitType = Aspose.CAD.ImageOptions.UnitType.Centimenter;
            cadRasterOpt.NoScaling = true;
            cadRasterOpt.AutomaticLayoutsScaling = false;
            // When bObjColor is true, each entity is drawn in its own colour; when it is false,
            // the draw colour is used instead.
            if (bObjColor)
                cadRasterOpt.DrawType = CadDrawTypeMode.UseObjectColor;
            else
                cadRasterOpt.DrawType = CadDrawTypeMode.UseDrawColor;
        }
    }
}
