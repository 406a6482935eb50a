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
				Document document2 = new Document();
				int num = (nEnd > document.Pages.Count) ? document.Pages.Count : nEnd;
				for (int i = nStart; i <= num; i++)
				{
					document2.Pages.Add(document.Pages[i]);
				}
				DocSaveOptions format2 = new DocSaveOptions
				{
					Format = format
				};
				document2.Save(output, format2);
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
