/*
 * Opens a PDF without a password, removes its PDF/A compliance with RemovePdfaCompliance and saves
 * it to output, returning 0, or -1 after printing the error.
 */
using Aspose.Pdf;
using System;
using System.Runtime.CompilerServices;
namespace PdfConvertor
{
	internal class PdfaToPdf
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Convert(string input, string output)
		{
			int result = 0;
			try
			{
				Document document = new Document(input);
				document.RemovePdfaCompliance();
				document.Save(output);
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
