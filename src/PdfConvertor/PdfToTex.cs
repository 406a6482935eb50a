/*
 * Copies pages nStart through nEnd of a password-opened PDF into a new document, with the end
 * capped at the page count, and saves it as LaTeX. Returns 0, or -1 after printing the error.
 */
using Aspose.Pdf;
using System;
using System.IO;
using System.Runtime.CompilerServices;
namespace PdfConvertor
{
	internal class PdfToTex
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Convert(string input, string password, string output, int nStart, int nEnd)
		{
			int result = 0;
			try
			{
				LaTeXSaveOptions saveOptions = new LaTeXSaveOptions();
				// The save options' output directory is output without its extension; for example,
				// C:\out\doc.tex gives C:\out\doc.
				string basePath = Path.ChangeExtension(output, null);
				saveOptions.OutDirectoryPath = basePath;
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
				Console.WriteLine(ex.Message);
				result = -1;
			}
			return result;
		}
	}
}
