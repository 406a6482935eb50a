/*
 * Stand-in for Aspose.CAD, a CAD system that is not rebuilt here: only the members the program
 * calls. A file is taken for a drawing when it starts with a DWG header ("AC10"); a drawing is not
 * rendered, its PDF or image is one page of the options' size filled with their background colour,
 * drawn by ghostscript. License always refuses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Aspose.CAD.FileFormats.Cad;
using Aspose.CAD.FileFormats.Cad.CadTables;
using Aspose.CAD.ImageOptions;
using Stubs;

namespace Aspose.CAD
{
    public class License : RefusingLicense
    {
    }

    public struct Color
    {
        internal int R { get; private set; }

        internal int G { get; private set; }

        internal int B { get; private set; }

        public static Color FromArgb(int red, int green, int blue)
        {
            return new Color { R = red, G = green, B = blue };
        }
    }

    public class Image : IDisposable
    {
        internal byte[] Data { get; set; }

        /// <summary>
        /// Only a file that starts with the DWG header "AC10" loads, and any other file throws;
        /// Aspose.CAD also opens DXF and other CAD formats.
        /// </summary>
        public static Image Load(string path)
        {
            byte[] data = File.ReadAllBytes(Tools.Native(path));
            if (data.Length < 4 || Encoding.ASCII.GetString(data, 0, 4) != "AC10")
                throw new ArgumentException("Aspose.CAD stand-in: " + path + " is no DWG drawing.");
            return new CadImage { Data = data };
        }

        public void Save(string path)
        {
            File.WriteAllBytes(Tools.Native(path), Data);
        }

        public void Save(string path, ImageOptionsBase options)
        {
            // The drawing's content is not rendered. The output is one page of PageWidth by
            // PageHeight filled with the background colour, whereas Aspose.CAD draws the drawing
            // itself.
            options.Write(Tools.Native(path));
        }

        // The drawing is held as bytes in memory: no file stays open.
        public void Dispose()
        {
            Data = null;
        }
    }
}

namespace Aspose.CAD.FileFormats.Cad
{
    public enum CadDrawTypeMode
    {
        UseDrawColor,
        UseObjectColor
    }

    public class CadImage : Image
    {
        internal CadImage()
        {
            // Styles stays empty because no style table is read from the drawing, while Aspose.CAD
            // fills it from the file.
            Styles = new List<CadStyleTableObject>();
        }

        public List<CadStyleTableObject> Styles { get; private set; }
    }
}

namespace Aspose.CAD.FileFormats.Cad.CadTables
{
    public class CadStyleTableObject
    {
        public string PrimaryFontName { get; set; }
    }
}

namespace Aspose.CAD.FileFormats.Tiff.Enums
{
    public enum TiffExpectedFormat
    {
        Default
    }
}

namespace Aspose.CAD.ImageOptions
{
    public enum UnitType
    {
        Centimenter
    }

    /// <summary>
    /// Write reads only BackgroundColor, PageWidth and PageHeight. Layouts, UnitType, NoScaling,
    /// AutomaticLayoutsScaling and DrawType have no effect here, unlike in Aspose.CAD.
    /// </summary>
    public class CadRasterizationOptions
    {
        public Color BackgroundColor { get; set; }

        public float PageWidth { get; set; }

        public float PageHeight { get; set; }

        public string[] Layouts { get; set; }

        public UnitType UnitType { get; set; }

        public bool NoScaling { get; set; }

        public bool AutomaticLayoutsScaling { get; set; }

        public CadDrawTypeMode DrawType { get; set; }
    }

    public abstract class ImageOptionsBase
    {
        private readonly string device;

        protected ImageOptionsBase(string device)
        {
            this.device = device;
        }

        public CadRasterizationOptions VectorRasterizationOptions { get; set; }

        internal virtual void Write(string path)
        {
            Color back = VectorRasterizationOptions.BackgroundColor;
            Tools.DrawPage(device, path, VectorRasterizationOptions.PageWidth, VectorRasterizationOptions.PageHeight,
                string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} setrgbcolor clippath fill", back.R / 255.0, back.G / 255.0, back.B / 255.0));
        }
    }

    public class PdfOptions : ImageOptionsBase
    {
        public PdfOptions() : base("pdfwrite")
        {
        }
    }

    public class JpegOptions : ImageOptionsBase
    {
        public JpegOptions() : base("jpeg")
        {
        }
    }

    public class BmpOptions : ImageOptionsBase
    {
        public BmpOptions() : base("bmp16m")
        {
        }
    }

    public class PngOptions : ImageOptionsBase
    {
        public PngOptions() : base("png16m")
        {
        }
    }

    public class TiffOptions : ImageOptionsBase
    {
        /// <summary>
        /// The expected format argument is ignored, so every TIFF is written as 24-bit colour.
        /// </summary>
        public TiffOptions(FileFormats.Tiff.Enums.TiffExpectedFormat format) : base("tiff24nc")
        {
        }
    }

    public class SvgOptions : ImageOptionsBase
    {
        public SvgOptions() : base(null)
        {
        }

        internal override void Write(string path)
        {
            Color back = VectorRasterizationOptions.BackgroundColor;
            File.WriteAllText(path, string.Format(CultureInfo.InvariantCulture,
                "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{0}\" height=\"{1}\"><rect width=\"100%\" height=\"100%\" fill=\"rgb({2},{3},{4})\"/></svg>",
                VectorRasterizationOptions.PageWidth, VectorRasterizationOptions.PageHeight, back.R, back.G, back.B));
        }
    }

    // LibreOffice turns the SVG into a metafile.
    public class WmfOptions : SvgOptions
    {
        internal override void Write(string path)
        {
            string svg = Path.Combine(Tools.TempDir(), "drawing.svg");
            base.Write(svg);
            Tools.Office(svg, "wmf", path);
        }
    }
}
