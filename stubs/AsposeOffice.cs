/*
 * Stand-ins for Aspose.Words, Aspose.Cells and Aspose.Slides, which need a paid licence: only the
 * members the program calls. Saving as PDF hands the file to LibreOffice; License always refuses.
 */
using System;
using System.IO;
using Stubs;

namespace Aspose.Words
{
    public class License
    {
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("Aspose.Words stand-in: no licence is accepted.");
        }
    }

    public enum SaveFormat
    {
        Pdf
    }

    public class Document
    {
        private readonly string path;

        public Document(string path)
        {
            this.path = Tools.Native(path);
        }

        public void Save(string output, SaveFormat format)
        {
            Tools.Office(path, "pdf:writer_pdf_Export", output);
        }
    }
}

namespace Aspose.Cells
{
    public class License
    {
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("Aspose.Cells stand-in: no licence is accepted.");
        }
    }

    public enum SaveFormat
    {
        Pdf
    }

    public class Workbook
    {
        private readonly string path;

        public Workbook(string path)
        {
            this.path = Tools.Native(path);
        }

        public void Save(string output, SaveFormat format)
        {
            Tools.Office(path, "pdf:calc_pdf_Export", output);
        }
    }
}

namespace Aspose.Slides
{
    public class License
    {
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("Aspose.Slides stand-in: no licence is accepted.");
        }
    }

    public class Presentation
    {
        private readonly string path;

        public Presentation(string path)
        {
            this.path = Tools.Native(path);
        }

        public void Save(string output, Export.SaveFormat format)
        {
            Tools.Office(path, "pdf:impress_pdf_Export", output);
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
