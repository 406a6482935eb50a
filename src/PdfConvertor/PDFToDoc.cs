/*
 * Copies a page range from a PDF, opened with the given password, into a new document and saves it
 * as a Word file. The binary .doc format is used when output ends in .doc in any letter case, and
 * .docx format otherwise. Returns 0, or -1 after printing the error.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Aspose.Pdf;

namespace PdfConvertor
{
	internal class PDFToDoc
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Convert(string input, string password, string output, int nStart, int nEnd)
		{
			int result = 0;
			DocSaveOptions.DocFormat format;
			if (Path.GetExtension(output).ToLower().Equals(".doc"))
			{
				format = DocSaveOptions.DocFormat.Doc;
			}
			else
			{
				format = DocSaveOptions.DocFormat.DocX;
			}
			try
			{
				Document document = new Document(input, password);
				Document newDocument = new Document();
				// Pages are copied from nStart through nEnd inclusive, with the end capped at the
				// page count and numbering starting at 1. For example, nStart 2 and nEnd 10 on a
				// 5-page file copy pages 2 to 5, while an nStart above the last page copies none.
				int nLastPage = (nEnd > document.Pages.Count) ? document.Pages.Count : nEnd;
				for (int i = nStart; i <= nLastPage; i++)
				{
					newDocument.Pages.Add(document.Pages[i]);
				}
				DocSaveOptions saveOptions = new DocSaveOptions
				{
					Format = format
				};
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
