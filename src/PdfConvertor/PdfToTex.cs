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
				LaTeXSaveOptions plugin = new LaTeXSaveOptions();
				string single_a = Path.ChangeExtension(output, null);
				plugin.OutDirectoryPath = single_a;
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
				Console.WriteLine(ex.Message);
				result = -1;
			}
			return result;
		}
	}
}
