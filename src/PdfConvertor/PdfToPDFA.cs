/*
 * Copies a page range into a new document, converts it to PDF/A-1b and then saves it to output.
 * Returns 0, or -1 after printing the error.
 */
using Aspose.Pdf;
using System;
using System.IO;
using System.Runtime.CompilerServices;
namespace PdfConvertor
{
	internal class PdfToPDFA
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Convert(string input, string password, string output, int nStart, int nEnd)
		{
			int result = 0;
			try
			{
				// A null extension strips it, so output C:\out\a.pdf gives C:\out\a as the base
				// for the conversion log name.
				string basePath = Path.ChangeExtension(output, null);
				Document document = new Document(input, password);
				Document newDocument = new Document();
				int nLastPage = (nEnd > document.Pages.Count) ? document.Pages.Count : nEnd;
				for (int i = nStart; i <= nLastPage; i++)
				{
					newDocument.Pages.Add(document.Pages[i]);
				}
				// The first argument is the conversion log path. With ConvertErrorAction.Delete,
				// objects that cannot meet PDF/A-1b are removed instead of stopping the
				// conversion. Save comes after Convert so that output holds the converted
				// document.
				newDocument.Convert(basePath + "_PDFA.pdf", Aspose.Pdf.PdfFormat.PDF_A_1B, Aspose.Pdf.ConvertErrorAction.Delete);
				newDocument.Save(output);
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
