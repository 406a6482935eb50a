/*
 * Exports the content of a password-opened PDF to Excel. Each method returns 0 on success or -1
 * after printing the error. ControlColumn and ExportAllPagesToSingle convert every page of the
 * file, one keeping data out of an added blank first column and the other reducing the worksheet
 * count. Convert instead copies a page range into a new document before saving.
 */
using System;
using System.Runtime.CompilerServices;
using Aspose.Pdf;

namespace PdfConvertor
{
	internal class PdfToXLS
	{
		/// <summary>
		/// Setting InsertBlankColumnAtFirst to false means no empty column is added before the
		/// exported data.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ControlColumn(string input, string password, string output)
		{
			int result = 0;
			try
			{
				ExcelSaveOptions exOption = new ExcelSaveOptions
				{
					InsertBlankColumnAtFirst = false
				};
				new Document(input, password).Save(output, exOption);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				result = -1;
			}
			return result;
		}

		/// <summary>
		/// 把所有页汇总导出到一个工作表
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int ExportAllPagesToSingle(string input, string password, string output)
		{
			int result = 0;
			try
			{
				ExcelSaveOptions saveOptions = new ExcelSaveOptions
				{
					MinimizeTheNumberOfWorksheets = true
				};
				new Document(input, password).Save(output, saveOptions);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				result = -1;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Convert(string input, string password, string output, int nStart, int nEnd)
		{
			int result = 0;
			try
			{
				ExcelSaveOptions saveOptions = new ExcelSaveOptions();
				// XLSX is chosen no matter what extension output has, so even a path ending in
				// .xls receives XLSX content.
				saveOptions.Format = ExcelSaveOptions.ExcelFormat.XLSX;
				Document document = new Document(input, password);
				Document newDocument = new Document();
				// The end page is capped at the page count, and the copied pages keep their
				// original order.
				int nLastPage = (nEnd > document.Pages.Count) ? document.Pages.Count : nEnd;
				for (int i = nStart; i <= nLastPage; i++)
				{
					newDocument.Pages.Add(document.Pages[i]);
				}
				newDocument.Save(output, saveOptions);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				result = -1;
			}
			return result;
		}
	}
}
