/*
 * Shrinks a PDF by recompressing and downsizing its images. Convert copies the requested page
 * range, then saves each page to its own temporary file in a new folder under TMP, reopens and
 * optimizes that file, and has Merge join the page files into output. If the merged file is not
 * smaller than the input, the whole range is optimized in one pass and saved instead. The
 * temporary folder is deleted once the work is done, whether or not it failed.
 */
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
		/// <summary>
		/// Returns 1 when the page-by-page result is smaller than the input, 2 when the one-pass
		/// fallback was used, 0 when Merge failed and -1 on an exception. nQuality is passed on as
		/// the image quality and nDPI as the maximum image resolution.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Convert(string input, string password, string output, int nStart, int nEnd, int nQuality, int nDPI)
		{
			int result = 0;
			// A new GUID per call gives each run its own folder. The TMP variable must be set,
			// because Path.Combine throws on a null path and this line runs outside the try.
			string cachePath = Path.Combine(Environment.GetEnvironmentVariable("TMP"), string.Format("pdf2docx_{0}", Guid.NewGuid()));
			if (!Directory.Exists(cachePath))
			{
				Directory.CreateDirectory(cachePath);
			}
			List<string> pagePaths = new List<string>();
			try
			{
				long ticks = DateTime.Now.Ticks;
				Document document = new Document(input, password);
				Document newDocument = new Document();
				int nLastPage = (nEnd > document.Pages.Count) ? document.Pages.Count : nEnd;
				for (int j = nStart; j <= nLastPage; j++)
				{
					newDocument.Pages.Add(document.Pages[j]);
				}
				OptimizationOptions optimizationOptions = new OptimizationOptions
				{
					AllowReusePageContent = true
				};
				optimizationOptions.ImageCompressionOptions.CompressImages = true;
				optimizationOptions.ImageCompressionOptions.ImageQuality = nQuality;
				optimizationOptions.ImageCompressionOptions.ResizeImages = true;
				optimizationOptions.ImageCompressionOptions.MaxResolution = nDPI;
				// Resolutions below 75 are raised to 75. For example, nDPI 50 becomes 75, while
				// 150 stays 150.
				if (optimizationOptions.ImageCompressionOptions.MaxResolution < 75)
				{
					optimizationOptions.ImageCompressionOptions.MaxResolution = 75;
				}
				optimizationOptions.ImageCompressionOptions.Version = ImageCompressionVersion.OldAsIs;
				optimizationOptions.RemoveUnusedObjects = true;
				optimizationOptions.RemoveUnusedStreams = true;
				optimizationOptions.LinkDuplcateStreams = true;
				optimizationOptions.AllowReusePageContent = true;
				for (int i = 1; i <= newDocument.Pages.Count; i++)
				{
					// The flag is changed on the shared options object for each page. With two or
					// more pages it is left true after the loop, and with one page it is left
					// false, and that value also applies to the fallback optimization below.
					if (i == 1)
					{
						optimizationOptions.UnembedFonts = false;
					}
					else
					{
						optimizationOptions.UnembedFonts = true;
					}
					// Each page is saved to its own file and reopened before it is optimized, so
					// the optimizer only ever works on a one-page document. The files are named
					// 1.pdf, 2.pdf and so on, and are added to pagePaths in that order for Merge.
					Document pageDocument = new Document
					{
						Pages = 
						{
							newDocument.Pages[i]
						}
					};
					string pagePath = string.Format("{0}\\{1}.pdf", cachePath, i);
					pageDocument.Save(pagePath);
					pagePaths.Add(pagePath);
					pageDocument.FreeMemory();
					pageDocument.Dispose();
					Document optimizedDocument = new Document(pagePath);
					optimizedDocument.OptimizeResources(optimizationOptions);
					optimizedDocument.Save(pagePath);
					optimizedDocument.FreeMemory();
					optimizedDocument.Dispose();
					GC.Collect();
				}
				// Merge returns 1 on success and 0 on failure; on failure result stays 0.
				if (Merge(output, pagePaths) == 1)
				{
					FileInfo fileInfo = new FileInfo(input);
					// The size is compared with the whole input file, even when only some of its
					// pages were kept. Equal size also triggers the fallback; for example, a 4 MB
					// input with a 4 MB merged output leads to the one-pass save.
					if (new FileInfo(output).Length >= fileInfo.Length)
					{
						File.Delete(output);
						// The in-memory range document is optimized with the same options and
						// saved over output, and it is returned as 2 without a second size check.
						newDocument.OptimizeResources(optimizationOptions);
						newDocument.Save(output);
						result = 2;
					}
					else
					{
						result = 1;
					}
				}
				GC.Collect();
				newDocument.FreeMemory();
				newDocument.Dispose();
				document.Dispose();
				Console.WriteLine("用时(单位：ms)：{0}", DateTime.Now.Ticks - ticks);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				result = -1;
			}
			// Runs both after success and after a caught exception, removing the page files and
			// their folder.
			Directory.Delete(cachePath, true);
			return result;
		}

		/// <summary>
		/// 使用一个pdf文件列表合并完整的pdf
		/// </summary>
		/// <param name="outFile">输出的完整pdf</param>
		/// <param name="fileList">传入的pdf路径或pdf路径,密码,范围列表页</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int Merge(string outFile, List<string> fileList)
		{
			// Each entry is split on '|' into a path, an optional password and an optional page
			// list. Util.GetPage reads the page list against that file's page count, and a null or
			// empty list means all pages in order. Pages are appended in entry order. Source
			// documents are disposed only after merged has been saved. Any exception prints the
			// message and stack trace and returns 0.
			try
			{
				Document merged = new Document();
				List<Document> sources = new List<Document>();
				foreach (string item in fileList)
				{
					string[] parts = item.Split('|');
					string inPdfFile = parts[0];
					// A missing or empty password field opens the file with an empty password.
					string password = (parts.Length > 1) ? parts[1] : "";
					Document source = new Document(inPdfFile, string.IsNullOrEmpty(password) ? "" : password);
					sources.Add(source);
					List<int> pages = Util.GetPage((parts.Length > 2) ? parts[2] : "", source.Pages.Count);
					if (pages == null || pages.Count < 1)
					{
						pages = new List<int>();
						for (int i = 1; i <= source.Pages.Count; i++)
						{
							pages.Add(i);
						}
					}
					foreach (int page in pages)
					{
						merged.Pages.Add(source.Pages[page]);
					}
				}
				merged.Save(outFile);
				merged.FreeMemory();
				merged.Dispose();
				foreach (Document source in sources)
				{
					source.Dispose();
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
