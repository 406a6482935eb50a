/*
 * Stand-ins for Aspose.Words, Aspose.Cells and Aspose.Slides, which need a paid licence: only the
 * members the program calls. Saving as PDF hands the file to LibreOffice; License always refuses.
 */
using Stubs;

namespace Aspose.Words
{
    public class License : RefusingLicense
    {
    }

    public enum SaveFormat
    {
        Pdf
    }

    public class Document : OfficeFile
    {
        public Document(string path) : base(path, "writer_pdf_Export")
        {
        }

        public void Save(string output, SaveFormat format)
        {
            SaveAsPdf(output);
        }
    }
}

namespace Aspose.Cells
{
    public class License : RefusingLicense
    {
    }

    public enum SaveFormat
    {
        Pdf
    }

    public class Workbook : OfficeFile
    {
        public Workbook(string path) : base(path, "calc_pdf_Export")
        {
        }

        public void Save(string output, SaveFormat format)
        {
            SaveAsPdf(output);
        }
    }
}

namespace Aspose.Slides
{
    public class License : RefusingLicense
    {
    }

    public class Presentation : OfficeFile
    {
        public Presentation(string path) : base(path, "impress_pdf_Export")
        {
        }

        public void Save(string output, Export.SaveFormat format)
        {
            SaveAsPdf(output);
        }
    }
}

namespace Aspose.Slides.Export
{
    public enum SaveFormat
    {
        Pdf
    }
}
