/*
 * Converts Word, Excel and PowerPoint files to PDF, either by driving an installed Office
 * application through COM or with the Aspose libraries. Convert chooses the route from the input's
 * extension. PowerPoint .ppsx and .pptx files go straight to Aspose.Slides. Word .doc and .docx
 * files try Word automation first and fall back to Aspose.Words when that reports failure. Excel
 * .xls and .xlsx files go to Aspose.Cells. Each COM helper starts a hidden Office instance, opens
 * the input, writes the PDF, then closes the file, quits the application and passes each COM
 * object to releaseObject.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Aspose.Cells;
using Aspose.Pdf;
using Aspose.Slides;
using Aspose.Slides.Export;
using Aspose.Words;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Interop.Word;

namespace PdfConvertor
{
	internal class OtherToPDF
	{
		/// <summary>
		/// Releases the runtime wrapper's reference to a COM object, then runs two full collection
		/// and finalizer passes so wrappers still waiting for finalization let go of their COM
		/// references too. Setting obj to null clears only this parameter, not the caller's
		/// variable, and an exception from ReleaseComObject (for example when obj is not a COM
		/// object) is ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void releaseObject(object obj)
		{
			try
			{
				Marshal.ReleaseComObject(obj);
				obj = null;
			}
			catch (Exception ex)
			{
				obj = null;
			}
			finally
			{
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}
		}

		/// <summary>
		/// Opens input in a hidden Word instance and saves it as PDF to output. ret changes from -1
		/// to 0 only after SaveAs returns, so the result is true only when a document was both
		/// opened and saved. An exception returns false, but the finally block still runs: it
		/// closes the document without saving changes and quits Word.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool word2pdfByOfficeCom(string input, string output)
		{
			short ret = -1;
			Microsoft.Office.Interop.Word.Application application = null;
			Microsoft.Office.Interop.Word.Document document = null;
			object missing = Missing.Value;
			try
			{
				application = new Microsoft.Office.Interop.Word.ApplicationClass();
				application.Visible = false;
				application.ScreenUpdating = false;
				application.ShowWindowsInTaskbar = false;
				Documents documents = application.Documents;
				object fileName = input;
				object password = "";
				// Optional arguments take Missing.Value so Word applies its own defaults; only the
				// file name and an empty password are given.
				document = documents.Open(ref fileName, ref missing, ref missing, ref missing, ref password, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
				if (document != null)
				{
					document.Activate();
					object fileFormat = WdSaveFormat.wdFormatPDF;
					object outputFileName = output;
					document.SaveAs(ref outputFileName, ref fileFormat, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
					ret = 0;
				}
			}
			catch (Exception ex)
			{
				return false;
			}
			finally
			{
				// Errors while closing or quitting are ignored, so cleanup can never replace the
				// value already chosen by the try or catch.
				try
				{
					if (document != null)
					{
						object saveChanges = WdSaveOptions.wdDoNotSaveChanges;
						document.Close(ref saveChanges, ref missing, ref missing);
						OtherToPDF.releaseObject(document);
					}
					if (application != null)
					{
						application.Quit(ref missing, ref missing, ref missing);
						OtherToPDF.releaseObject(application);
						application = null;
					}
				}
				catch (Exception ex2)
				{
				}
			}
			return ret != -1;
		}

		/// <summary>
		/// Opens input in a hidden Excel instance with alerts, tips and extra UI turned off, writes
		/// the PDF to output, then closes the workbook and quits Excel. Returns true only when a
		/// workbook was opened and both save calls returned. Any exception returns false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool excel2pdfByOfficeCom(string input, string output)
		{
			short ret = -1;
			try
			{
				Microsoft.Office.Interop.Excel.Application application = null;
				Microsoft.Office.Interop.Excel.Workbook workbook = null;
				object missing = Type.Missing;
				application = new Microsoft.Office.Interop.Excel.ApplicationClass();
				application.Visible = false;
				application.ScreenUpdating = false;
				application.ShowToolTips = false;
				application.ShowWindowsInTaskbar = false;
				application.ShowChartTipNames = false;
				application.ShowChartTipValues = false;
				application.ShowDevTools = false;
				application.ShowMenuFloaties = false;
				application.ShowSelectionFloaties = false;
				application.ShowStartupDialog = false;
				// With alerts off, Excel takes its default answer instead of waiting on a dialog
				// that no one can see.
				application.DisplayAlerts = false;
				application.DisplayClipboardWindow = false;
				application.DisplayDocumentInformationPanel = false;
				application.DisplayExcel4Menus = false;
				application.DisplayFormulaAutoComplete = false;
				application.DisplayFormulaBar = false;
				application.DisplayFullScreen = false;
				if (application != null)
				{
					workbook = application.Workbooks.Open(input, missing, missing, missing, "", missing, missing, missing, missing, missing, missing, missing, missing, missing, missing);
				}
				if (workbook != null)
				{
					workbook.Activate();
					workbook.SaveAs(output, XlFixedFormatType.xlTypePDF, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
					workbook.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF, output, missing, missing, missing, missing, missing, missing, missing);
					ret = 0;
				}
				if (workbook != null)
				{
					workbook.Close(missing, missing, missing);
					OtherToPDF.releaseObject(workbook);
				}
				if (application != null)
				{
					application.Quit();
					OtherToPDF.releaseObject(application);
				}
			}
			catch (Exception ex)
			{
				return false;
			}
			return ret != -1;
		}

		/// <summary>
		/// Opens input in a new PowerPoint instance as read-only, untitled and without a window,
		/// exports it to PDF at output, then closes the presentation and quits. Returns true only
		/// after the export returns, and false on any exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool ppt2pdfByOfficeCom(string input, string output)
		{
			short ret = -1;
			try
			{
				Microsoft.Office.Interop.PowerPoint.Presentation presentation = null;
				object missing = Type.Missing;
				Microsoft.Office.Interop.PowerPoint.ApplicationClass applicationClass = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
				applicationClass.ShowWindowsInTaskbar = Microsoft.Office.Core.MsoTriState.msoFalse;
				presentation = applicationClass.Presentations.Open(input, Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoTriState.msoFalse);
				if (presentation != null)
				{
					// Uses print intent and all slides, without frames or hidden slides. Document
					// properties, IRM settings and structure tags are kept, fonts that cannot be
					// embedded are drawn as bitmaps, and ISO 19005-1 output is off.
					presentation.ExportAsFixedFormat(output, PpFixedFormatType.ppFixedFormatTypePDF, PpFixedFormatIntent.ppFixedFormatIntentPrint, Microsoft.Office.Core.MsoTriState.msoFalse, PpPrintHandoutOrder.ppPrintHandoutVerticalFirst, PpPrintOutputType.ppPrintOutputSlides, Microsoft.Office.Core.MsoTriState.msoFalse, null, PpPrintRangeType.ppPrintAll, string.Empty, true, true, true, true, false, missing);
					ret = 0;
				}
				if (presentation != null)
				{
					presentation.Close();
					OtherToPDF.releaseObject(presentation);
					presentation = null;
				}
				applicationClass.Quit();
				OtherToPDF.releaseObject(applicationClass);
			}
			catch (Exception ex)
			{
				return false;
			}
			return ret != -1;
		}

		/// <summary>
		/// Returns 0 on success, or -1 after printing the exception message. An extension other
		/// than the six handled here writes nothing and still returns 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Convert(string input, string output)
		{
			int result = 0;
			// This runs outside the try, so a null input path makes ToLower throw to the caller
			// instead of returning -1.
			string extension = Path.GetExtension(input).ToLower();
			try
			{
				bool converted = false;
				if (extension.Equals(".ppsx") || extension.Equals(".pptx"))
				{
					// Each Aspose branch sets that library's license before creating its document
					// object.
					AsposeLicense.SetSlidesLicense();
					new Aspose.Slides.Presentation(input).Save(output, Aspose.Slides.Export.SaveFormat.Pdf);
				}
				else if (extension.Equals(".doc") || extension.Equals(".docx"))
				{
					// The inner catch makes any exception from the Word route lead to the Aspose
					// fallback rather than to -1. When word2pdfByOfficeCom returns false itself,
					// converted also stays false and Aspose.Words writes the output.
					try
					{
						converted = OtherToPDF.word2pdfByOfficeCom(input, output);
					}
					catch (Exception ex)
					{
					}
					if (!converted)
					{
						AsposeLicense.SetWordsLicense();
						new Aspose.Words.Document(input).Save(output, Aspose.Words.SaveFormat.Pdf);
					}
				}
				else if (extension.Equals(".xls") || extension.Equals(".xlsx"))
				{
					// Excel input is converted only by Aspose.Cells in this method.
					if (!converted)
					{
						AsposeLicense.SetCellsLicense();
						new Aspose.Cells.Workbook(input).Save(output, Aspose.Cells.SaveFormat.Pdf);
					}
				}
			}
			catch (Exception ex2)
			{
				result = -1;
				Console.WriteLine(ex2.Message);
			}
			return result;
		}
	}
}
