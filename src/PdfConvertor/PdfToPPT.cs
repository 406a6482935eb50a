/*
 * Copies pages nStart through nEnd of a password-opened PDF into a new document, with the end
 * capped at the page count, and saves it as PowerPoint. Returns 0, or -1 on error.
 */
using Aspose.Pdf;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace PdfConvertor
{
	internal class PdfToPPT
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Convert(string input, string password, string output, int nStart, int nEnd)
		{
			int result = 0;
			try
			{
				PptxSaveOptions saveOptions = new PptxSaveOptions();
				Document document = new Document(input, password);
				Document newDocument = new Document();
				int nLastPage = (nEnd > document.Pages.Count) ? document.Pages.Count : nEnd;
				for (int i = nStart; i <= nLastPage; i++)
				{
					newDocument.Pages.Add(document.Pages[i]);
				}
				newDocument.Save(output, saveOptions);
			}
			catch (Exception ex)
			{
				result = -1;
				Console.WriteLine(ex.Message);
				// Besides the console, the error is shown in a message box, which blocks the
				// return until it is dismissed.
				MessageBox.Show(ex.Message);
			}
			return result;
		}
	}
}
