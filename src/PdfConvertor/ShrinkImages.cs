using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Aspose.Pdf;
using Aspose.Pdf.Optimization;
using PDFRuntime;

namespace PdfConvertor
{
	internal class ShrinkImages
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Convert(string input, string password, string output, int nStart, int nEnd, int nQuality, int nDPI)
		{
			int num = 0;
			string cachePath = Path.Combine(Environment.GetEnvironmentVariable("TMP"), string.Format("pdf2docx_{0}", Guid.NewGuid()));
			if (!Directory.Exists(cachePath))
			{
				Directory.CreateDirectory(cachePath);
			}
			List<string> list = new List<string>();
			try
			{
				long ticks = DateTime.Now.Ticks;
				Document document4 = new Document(input, password);
				Document document = new Document();
				int num2 = (nEnd > document4.Pages.Count) ? document4.Pages.Count : nEnd;
				for (int j = nStart; j <= num2; j++)
				{
					document.Pages.Add(document4.Pages[j]);
				}
				OptimizationOptions optimizationOptions = new OptimizationOptions
				{
					AllowReusePageContent = true
				};
				optimizationOptions.ImageCompressionOptions.CompressImages = true;
				optimizationOptions.ImageCompressionOptions.ImageQuality = nQuality;
				optimizationOptions.ImageCompressionOptions.ResizeImages = true;
				optimizationOptions.ImageCompressionOptions.MaxResolution = nDPI;
				if (optimizationOptions.ImageCompressionOptions.MaxResolution < 75)
				{
					optimizationOptions.ImageCompressionOptions.MaxResolution = 75;
				}
				optimizationOptions.ImageCompressionOptions.Version = ImageCompressionVersion.OldAsIs;
				optimizationOptions.RemoveUnusedObjects = true;
				optimizationOptions.RemoveUnusedStreams = true;
				optimizationOptions.LinkDuplcateStreams = true;
				optimizationOptions.AllowReusePageContent = true;
				for (int i = 1; i <= document.Pages.Count; i++)
				{
					if (i == 1)
					{
						optimizationOptions.UnembedFonts = false;
					}
					else
					{
						optimizationOptions.UnembedFonts = true;
					}
					Document document2 = new Document
					{
						Pages = 
						{
							document.Pages[i]
						}
					};
					string text = string.Format("{0}\\{1}.pdf", cachePath, i);
					document2.Save(text);
					list.Add(text);
					document2.FreeMemory();
					((IDisposable)document2).Dispose();
					Document document3 = new Document(text);
					document3.OptimizeResources(optimizationOptions);
					document3.Save(text);
					document3.FreeMemory();
					((IDisposable)document3).Dispose();
					GC.Collect();
				}
				if (ShrinkImages.Merge(output, list) == 1)
				{
					FileInfo fileInfo = new FileInfo(input);
					if (new FileInfo(output).Length >= fileInfo.Length)
					{
						File.Delete(output);
						document.OptimizeResources(optimizationOptions);
						document.Save(output);
						num = 2;
					}
					else
					{
						num = 1;
					}
				}
				GC.Collect();
				document.FreeMemory();
				((IDisposable)document).Dispose();
				((IDisposable)document4).Dispose();
				Console.WriteLine("用时(单位：ms)：{0}", DateTime.Now.Ticks - ticks);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				num = -1;
			}
			Directory.Delete(cachePath, true);
			return num;
		}

		/// <summary>
		/// 使用一个pdf文件列表合并完整的pdf
		/// </summary>
		/// <param name="outFile">输出的完整pdf</param>
		/// <param name="fileList">传入的pdf路径或pdf路径,密码,范围列表页</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Merge(string outFile, List<string> fileList)
		{
			try
			{
				Document document = new Document();
				List<Document> sources = new List<Document>();
				foreach (string item in fileList)
				{
					char[] separator = new char[1]{'|'};
					string[] array = item.Split(separator);
					string inPdfFile = array[0];
					string password = (array.Length > 1) ? array[1] : "";
					Document document2 = new Document(inPdfFile, string.IsNullOrEmpty(password) ? "" : password);
					sources.Add(document2);
					List<int> list = Util.GetPage((array.Length > 2) ? array[2] : "", document2.Pages.Count);
					if (list == null || list.Count < 1)
					{
						list = new List<int>();
						for (int i = 1; i <= document2.Pages.Count; i++)
						{
							list.Add(i);
						}
					}
					foreach (int item2 in list)
					{
						document.Pages.Add(document2.Pages[item2]);
					}
				}
				document.Save(outFile);
				document.FreeMemory();
				((IDisposable)document).Dispose();
				foreach (Document source in sources)
				{
					((IDisposable)source).Dispose();
				}
				return 1;
			}
			catch (Exception ex)
			{
				Console.WriteLine("合并错误原因：" + ex.Message + ex.StackTrace);
				return 0;
			}
		}
	}
}
