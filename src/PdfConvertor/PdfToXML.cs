/*
 * Copies pages nStart through nEnd of a password-opened PDF into a new document, with the end
 * capped at the page count, and saves it in the MobiXml format. Returns 0, or -1 after printing
 * the error.
 */
using System;
using System.Runtime.CompilerServices;
using Aspose.Pdf;

namespace PdfConvertor
{
	internal class PdfToXML
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Convert(string input, string password, string output, int nStart, int nEnd)
		{
			int result = 0;
			try
			{
				Document document = new Document(input, password);
				Document newDocument = new Document();
				int nLastPage = (nEnd > document.Pages.Count) ? document.Pages.Count : nEnd;
				for (int i = nStart; i <= nLastPage; i++)
				{
					newDocument.Pages.Add(document.Pages[i]);
				}
				newDocument.Save(output, SaveFormat.MobiXml);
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
