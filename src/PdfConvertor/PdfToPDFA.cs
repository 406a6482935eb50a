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
				string single_a = output.Replace(Path.GetExtension(output), "");
				Document document = new Document(input, password);
				document.Convert(single_a + "_PDFA.pdf", Aspose.Pdf.PdfFormat.PDF_A_1B, Aspose.Pdf.ConvertErrorAction.Delete);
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
