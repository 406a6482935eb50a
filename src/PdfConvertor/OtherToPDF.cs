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

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool word2pdfByOfficeCom(string input, string output)
		{
			short num = -1;
			Microsoft.Office.Interop.Word.Application application = null;
			Microsoft.Office.Interop.Word.Document document = null;
			object value = Missing.Value;
			try
			{
				application = new Microsoft.Office.Interop.Word.ApplicationClass();
				application.Visible = false;
				application.ScreenUpdating = false;
				application.ShowWindowsInTaskbar = false;
				Documents documents = application.Documents;
				object fileName = input;
				object value2 = "";
				document = documents.Open(ref fileName, ref value, ref value, ref value, ref value2, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value);
				if (document != null)
				{
					document.Activate();
					object fileFormat = WdSaveFormat.wdFormatPDF;
					Microsoft.Office.Interop.Word.Document document2 = document;
					value2 = output;
					document2.SaveAs(ref value2, ref fileFormat, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value, ref value);
					num = 0;
				}
			}
			catch (Exception ex)
			{
				return false;
			}
			finally
			{
				try
				{
					if (document != null)
					{
						object value3 = WdSaveOptions.wdDoNotSaveChanges;
						document.Close(ref value3, ref value, ref value);
						OtherToPDF.releaseObject(document);
					}
					if (application != null)
					{
						application.Quit(ref value, ref value, ref value);
						OtherToPDF.releaseObject(application);
						application = null;
					}
				}
				catch (Exception ex2)
				{
				}
			}
			return num != -1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool excel2pdfByOfficeCom(string input, string output)
		{
			short num = -1;
			try
			{
				Microsoft.Office.Interop.Excel.Application application = null;
				Microsoft.Office.Interop.Excel.Workbook workbook = null;
				object value = Type.Missing;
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
				application.DisplayAlerts = false;
				application.DisplayClipboardWindow = false;
				application.DisplayDocumentInformationPanel = false;
				application.DisplayExcel4Menus = false;
				application.DisplayFormulaAutoComplete = false;
				application.DisplayFormulaBar = false;
				application.DisplayFullScreen = false;
				if (application != null)
				{
					workbook = application.Workbooks.Open(input, value, value, value, "", value, value, value, value, value, value, value, value, value, value);
				}
				if (workbook != null)
				{
					workbook.Activate();
					object type = XlFixedFormatType.xlTypePDF;
					workbook.SaveAs(output, type, Type.Missing, Type.Missing, Type.Missing, Type.Missing, XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
					workbook.ExportAsFixedFormat(XlFixedFormatType.xlTypePDF, output, value, value, value, value, value, value, value);
					num = 0;
				}
				if (workbook != null)
				{
					workbook.Close(value, value, value);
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
			return num != -1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool ppt2pdfByOfficeCom(string input, string output)
		{
			short num = -1;
			try
			{
				Microsoft.Office.Interop.PowerPoint.Presentation presentation = null;
				object value = Type.Missing;
				Microsoft.Office.Interop.PowerPoint.ApplicationClass applicationClass = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
				applicationClass.ShowWindowsInTaskbar = Microsoft.Office.Core.MsoTriState.msoFalse;
				presentation = applicationClass.Presentations.Open(input, Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoTriState.msoFalse);
				if (presentation != null)
				{
					presentation.ExportAsFixedFormat(output, PpFixedFormatType.ppFixedFormatTypePDF, PpFixedFormatIntent.ppFixedFormatIntentPrint, Microsoft.Office.Core.MsoTriState.msoFalse, PpPrintHandoutOrder.ppPrintHandoutVerticalFirst, PpPrintOutputType.ppPrintOutputSlides, Microsoft.Office.Core.MsoTriState.msoFalse, null, PpPrintRangeType.ppPrintAll, string.Empty, true, true, true, true, false, value);
					num = 0;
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
			return num != -1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Convert(string input, string output)
		{
			int result = 0;
			string text = Path.GetExtension(input).ToLower();
			try
			{
				bool flag = false;
				if (text.Equals(".ppsx") || text.Equals(".pptx"))
				{
					AsposeLicense.SetSlidesLicense();
					Aspose.Slides.Export.SaveFormat saveFormat = Aspose.Slides.Export.SaveFormat.Pdf;
					new Aspose.Slides.Presentation(input).Save(output, saveFormat);
				}
				else if (text.Equals(".doc") || text.Equals(".docx"))
				{
					try
					{
						flag = OtherToPDF.word2pdfByOfficeCom(input, output);
					}
					catch (Exception ex)
					{
					}
					if (!flag)
					{
						AsposeLicense.SetWordsLicense();
						Aspose.Words.SaveFormat saveFormat2 = Aspose.Words.SaveFormat.Pdf;
						new Aspose.Words.Document(input).Save(output, saveFormat2);
					}
				}
				else if (text.Equals(".xls") || text.Equals(".xlsx"))
				{
					if (!flag)
					{
						AsposeLicense.SetCellsLicense();
						Aspose.Cells.SaveFormat format = Aspose.Cells.SaveFormat.Pdf;
						new Aspose.Cells.Workbook(input).Save(output, format);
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
