/*
 * Stand-ins for the Office interop assemblies (Word, Excel, PowerPoint and Office core): Office is
 * a host program that is not rebuilt here, so these are plain, with only the members the program
 * calls. Opening takes the file; saving or exporting it as PDF hands it to LibreOffice.
 */
using Microsoft.Office.Core;
using Stubs;

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoFalse = 0,
        msoTrue = -1
    }
}

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat
    {
        wdFormatPDF = 17
    }

    public enum WdSaveOptions
    {
        wdDoNotSaveChanges = 0
    }

    public class Application
    {
        public Application()
        {
            Documents = new Documents();
        }

        public bool Visible { get; set; }

        public bool ScreenUpdating { get; set; }

        public bool ShowWindowsInTaskbar { get; set; }

        public Documents Documents { get; private set; }

        public void Quit(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class Documents
    {
        /// <summary>
        /// Only fileName is read. passwordDocument, readOnly and the other arguments are ignored,
        /// whereas Word uses passwordDocument to open a protected document.
        /// </summary>
        public Document Open(ref object fileName, ref object confirmConversions, ref object readOnly, ref object addToRecentFiles,
            ref object passwordDocument, ref object passwordTemplate, ref object revert, ref object writePasswordDocument,
            ref object writePasswordTemplate, ref object format, ref object encoding, ref object visible,
            ref object openAndRepair, ref object documentDirection, ref object noEncodingDialog, ref object xmlTransform)
        {
            return new Document((string)fileName);
        }
    }

    public class Document : OfficeFile
    {
        internal Document(string path) : base(path, "writer_pdf_Export")
        {
        }

        public void Activate()
        {
        }

        // Only wdFormatPDF is named by the program.
        public void SaveAs(ref object fileName, ref object fileFormat, ref object lockComments, ref object password,
            ref object addToRecentFiles, ref object writePassword, ref object readOnlyRecommended, ref object embedTrueTypeFonts,
            ref object saveNativePictureFormat, ref object saveFormsData, ref object saveAsAOCELetter, ref object encoding,
            ref object insertLineBreaks, ref object allowSubstitutions, ref object lineEnding, ref object addBiDiMarks)
        {
            // fileFormat is not read, so the output is always PDF whatever format is passed. Word
            // would write the format it names.
            SaveAsPdf(fileName);
        }

        public void Close(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
        }
    }
}

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFixedFormatType
    {
        xlTypePDF = 0
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
        }

        public bool Visible { get; set; }
        public bool ScreenUpdating { get; set; }
        public bool ShowToolTips { get; set; }
        public bool ShowWindowsInTaskbar { get; set; }
        public bool ShowChartTipNames { get; set; }
        public bool ShowChartTipValues { get; set; }
        public bool ShowDevTools { get; set; }
        public bool ShowMenuFloaties { get; set; }
        public bool ShowSelectionFloaties { get; set; }
        public bool ShowStartupDialog { get; set; }
        public bool DisplayAlerts { get; set; }
        public bool DisplayClipboardWindow { get; set; }
        public bool DisplayDocumentInformationPanel { get; set; }
        public bool DisplayExcel4Menus { get; set; }
        public bool DisplayFormulaAutoComplete { get; set; }
        public bool DisplayFormulaBar { get; set; }
        public bool DisplayFullScreen { get; set; }

        public Workbooks Workbooks { get; private set; }

        public void Quit()
        {
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class Workbooks
    {
        /// <summary>
        /// Only fileName is read, and password and the other arguments are ignored, unlike Excel.
        /// </summary>
        public Workbook Open(string fileName, object updateLinks, object readOnly, object format, object password,
            object writeResPassword, object ignoreReadOnlyRecommended, object origin, object delimiter, object editable,
            object notify, object converter, object addToMru, object local, object corruptLoad)
        {
            return new Workbook(fileName);
        }
    }

    public class Workbook : OfficeFile
    {
        internal Workbook(string path) : base(path, "calc_pdf_Export")
        {
        }

        public void Activate()
        {
        }

        // Only xlTypePDF is named by the program as a format.
        public void SaveAs(object fileName, object fileFormat, object password, object writeResPassword,
            object readOnlyRecommended, object createBackup, XlSaveAsAccessMode accessMode, object conflictResolution,
            object addToMru, object textCodepage, object textVisualLayout, object local)
        {
            // fileFormat and accessMode are not read, so the workbook is always written as PDF.
            SaveAsPdf(fileName);
        }

        public void ExportAsFixedFormat(XlFixedFormatType type, object fileName, object quality, object includeDocProperties,
            object ignorePrintAreas, object from, object to, object openAfterPublish, object fixedFormatExtClassPtr)
        {
            // The from and to page range and quality are ignored, so the whole workbook is
            // exported, whereas Excel exports only the pages from through to.
            SaveAsPdf(fileName);
        }

        public void Close(object saveChanges, object fileName, object routeWorkbook)
        {
        }
    }
}

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpFixedFormatType
    {
        ppFixedFormatTypePDF = 2
    }

    public enum PpFixedFormatIntent
    {
        ppFixedFormatIntentPrint = 2
    }

    public enum PpPrintHandoutOrder
    {
        ppPrintHandoutVerticalFirst = 1
    }

    public enum PpPrintOutputType
    {
        ppPrintOutputSlides = 1
    }

    public enum PpPrintRangeType
    {
        ppPrintAll = 1
    }

    public class PrintRange
    {
    }

    public class ApplicationClass
    {
        public ApplicationClass()
        {
            Presentations = new Presentations();
        }

        public MsoTriState ShowWindowsInTaskbar { get; set; }

        public Presentations Presentations { get; private set; }

        public void Quit()
        {
        }
    }

    public class Presentations
    {
        public Presentation Open(string fileName, MsoTriState readOnly, MsoTriState untitled, MsoTriState withWindow)
        {
            return new Presentation(fileName);
        }
    }

    public class Presentation : OfficeFile
    {
        internal Presentation(string path) : base(path, "impress_pdf_Export")
        {
        }

        /// <summary>
        /// rangeType, printRange, outputType and printHiddenSlides are ignored, and every slide is
        /// exported as LibreOffice lays it out, unlike PowerPoint.
        /// </summary>
        public void ExportAsFixedFormat(string path, PpFixedFormatType fixedFormatType, PpFixedFormatIntent intent,
            MsoTriState frameSlides, PpPrintHandoutOrder handoutOrder, PpPrintOutputType outputType,
            MsoTriState printHiddenSlides, PrintRange printRange, PpPrintRangeType rangeType, string slideShowName,
            bool includeDocProperties, bool keepIRMSettings, bool docStructureTags, bool bitmapMissingFonts,
            bool useISO19005_1, object externalExporter)
        {
            SaveAsPdf(path);
        }

        public void Close()
        {
        }
    }
}
