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
				PptxSaveOptions plugin = new PptxSaveOptions();
				Document document = new Document(input, password);
				Document document2 = new Document();
				int num = (nEnd > document.Pages.Count) ? document.Pages.Count : nEnd;
				for (int i = nStart; i <= num; i++)
				{
					document2.Pages.Add(document.Pages[i]);
				}
				document2.Save(output, plugin);
			}
			catch (Exception ex)
			{
				result = -1;
				Console.WriteLine(ex.Message);
				MessageBox.Show(ex.Message);
			}
			return result;
		}
	}
}
