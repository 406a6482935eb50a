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
				string single_a = Path.ChangeExtension(output, null);
				Document document = new Document(input, password);
				Document document2 = new Document();
				int num = (nEnd > document.Pages.Count) ? document.Pages.Count : nEnd;
				for (int i = nStart; i <= num; i++)
				{
					document2.Pages.Add(document.Pages[i]);
				}
				document2.Convert(single_a + "_PDFA.pdf", Aspose.Pdf.PdfFormat.PDF_A_1B, Aspose.Pdf.ConvertErrorAction.Delete);
				document2.Save(output);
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
