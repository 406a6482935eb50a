/*
 * Produces and reshapes PDF files through the Aspose.Pdf API, with small string, file, page-list
 * and crypto helpers around them. ConvertToImgPdf rasterizes each page to PNG at 300 DPI and
 * rebuilds an image-only PDF. GetPagesNumberSet turns a page expression into a set of page
 * numbers, which GetSelectedPagesDocument uses to copy the chosen pages into a new document.
 * UniformSize, AddImgWaterMark and PdfDocumentMakeNUp then change page sizes, stamp watermarks or
 * tile pages onto sheets. PdfDocumentMakeNUp saves and disposes the document it is given, so it
 * must be the last call made on that document.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Text;
using Aspose.Pdf;
using Aspose.Pdf.Facades;
using System.Runtime.CompilerServices;

class ConverterHelper
{
    /// <summary>
    /// Lazily filled on the first IsSupportImgFormat call and shared by every later call; entries
    /// are lowercase.
    /// </summary>
    public static HashSet<string> m_supportImgFormat = new HashSet<string>();

    /// <summary>
    /// pdf의 각 페이지를 사진으로 바꾸어 새 pdf를 만든다.
    /// </summary>
    /// <param name="input"></param>
    /// <param name="password"></param>
    /// <param name="output"></param>
    /// <param name="sf"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ConvertToImgPdf(string input, string password, string output, StatusFile sf = null)
    {
        try
        {
            // An empty password opens the file without one; a non-empty one is also reused below
            // to encrypt the output.
            Aspose.Pdf.Document pdfDocument = (password.Length > 0) ? new Aspose.Pdf.Document(input, password) : new Aspose.Pdf.Document(input);
            Aspose.Pdf.Document newDocument = new Aspose.Pdf.Document();

            // Rendering at 300 DPI makes every size conversion below divide by 300 and multiply by
            // 72 points per inch.
            Aspose.Pdf.Devices.Resolution pdfResolution = new Aspose.Pdf.Devices.Resolution(300);
            Aspose.Pdf.Devices.PngDevice pdfDevive = new Aspose.Pdf.Devices.PngDevice(pdfResolution);
            // Font name the renderer falls back to when a font used on the page cannot be found.
            pdfDevive.RenderingOptions.DefaultFontName = "맑은 고딕";
            int pageNo = 1;
            int allpgcnt = pdfDocument.Pages.Count;

            foreach (var page in pdfDocument.Pages)
            {
                MemoryStream stream = new MemoryStream();
                // Each page is rendered into its own PNG stream, which is later added as the
                // page's only image.
                pdfDevive.Process(page, stream);
                System.Drawing.Image image = System.Drawing.Image.FromStream(stream);

                Aspose.Pdf.Page currPage = newDocument.Pages.Add();
                // Converts pixels back to points, so the new page keeps the source size: an A4
                // page of 595 x 842 pt renders at about 2480 x 3508 px, and 2480 * 72 / 300 =
                // 595.2 pt.
                currPage.SetPageSize(image.Width * 72.0 / 300, image.Height * 72.0 / 300);

                float imagePositionX = 0, imagePositionY = 0;
                float imageWidth = image.Width, imageHeight = image.Height;
                int resizeWidth = 0, resizeHeight = 0;
                int padding = 0;

                resizeWidth = image.Width;
                resizeHeight = image.Height;
                padding = 0;
                // The Image object is only needed for its pixel size, so it is released before the
                // stream is embedded.
                image.Dispose();

                imageWidth = resizeWidth * 72f / 300;
                imageHeight = resizeHeight * 72f / 300;

                // The PNG bytes are taken from the stream here, which is why the stream is closed
                // only after this call.
                currPage.Resources.Images.Add(stream);
                stream.Close();

                currPage.Contents.Add(new Aspose.Pdf.Operators.GSave());
                Aspose.Pdf.Rectangle rectangle = new Aspose.Pdf.Rectangle(imagePositionX, padding, imagePositionX + imageWidth, padding + imageHeight);
                // The matrix [w 0 0 h x y] scales the image's unit square to the rectangle's width
                // and height and moves it to its lower-left corner, so the image fills the whole
                // page from the origin.
                Aspose.Pdf.Matrix matrix = new Aspose.Pdf.Matrix(new double[] { (rectangle.URX - rectangle.LLX), 0, 0, (rectangle.URY - rectangle.LLY), rectangle.LLX, rectangle.LLY });
                currPage.Contents.Add(new Aspose.Pdf.Operators.ConcatenateMatrix(matrix));
                // The image collection is 1-based, so indexing by Count picks the image just
                // added.
                Aspose.Pdf.XImage ximage = currPage.Resources.Images[currPage.Resources.Images.Count];
                currPage.Contents.Add(new Aspose.Pdf.Operators.Do(ximage.Name));
                currPage.Contents.Add(new Aspose.Pdf.Operators.GRestore());

                // pageNo only advances when a status file is given, because it is used for nothing
                // but progress reporting.
                if (sf != null)
                {
                    sf.SetPercent(pageNo, allpgcnt, 80, false);
                    pageNo++;
                }
            }
            if (password.Length > 0)
            {
                // The same password serves as both user and owner password, and the source's
                // permissions and encryption algorithm are copied.
                newDocument.Encrypt(password, password, (Aspose.Pdf.Permissions)pdfDocument.Permissions, pdfDocument.CryptoAlgorithm.Value);
            }

            newDocument.Save(output);

            // Returns an empty string on success and the full exception text on failure, so
            // callers test for an empty result instead of catching exceptions.
            return "";
        }
        catch (Exception ex)
        {
            return ex.ToString();
        }
    }

    /// <summary>
    /// 이미지를 WaterMark로 추가한다.
    /// </summary>
    /// <param name="pdfDoc"></param>
    /// <param name="watermarkContent"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AddImgWaterMark(Aspose.Pdf.Document pdfDoc, string watermarkContent)
    {
        // This stamp is only read for the image's natural size, which sets the aspect ratio of
        // every per-page stamp.
        Aspose.Pdf.ImageStamp img = new Aspose.Pdf.ImageStamp(watermarkContent);	// 透かし用画像スタンプを初期化

        double originalHeight = img.Height;
        double originalWidth = img.Width;

        for (int i = 1; i <= pdfDoc.Pages.Count; i++)
        {
            // A fresh stamp is made for each page because its width and height are set from that
            // page's crop box.
            Aspose.Pdf.ImageStamp imageStamp = new Aspose.Pdf.ImageStamp(watermarkContent);	// ページ毎にスタンプを作成
            imageStamp.Background = false;	// スタンプを前面に設定
            imageStamp.Opacity = 0.5;				// スタンプを半透明に処理
            imageStamp.RotateAngle = 45;		// スタンプを回す
            imageStamp.VerticalAlignment = Aspose.Pdf.VerticalAlignment.Center;				// スタンプを垂直中央に調整
            imageStamp.HorizontalAlignment = Aspose.Pdf.HorizontalAlignment.Center;			// スタンプを水平中央に調整する。
            // On a portrait page the stamp spans the page width and keeps the image's aspect
            // ratio: an image of 200 x 100 on a 600 x 800 page gives scale 3 and a 600 x 300
            // stamp.
            if (pdfDoc.Pages[i].CropBox.Width < pdfDoc.Pages[i].CropBox.Height)
            {
                double scale = pdfDoc.Pages[i].CropBox.Width / originalWidth;

                //スイッチページの含む大きさ大きくスタンプ大きさ調整
                imageStamp.Width = pdfDoc.Pages[i].CropBox.Width;
                imageStamp.Height = originalHeight * scale;

                pdfDoc.Pages[i].AddStamp(imageStamp);					// ページにスタンプを追加
            }
            else
            {
                // On a landscape or square page the stamp width is the page height, the shorter
                // side; with a 200 x 100 image on an 800 x 600 page, scale 600 / 200 = 3 gives a
                // 600 x 300 stamp.
                double scale = pdfDoc.Pages[i].CropBox.Height / originalWidth;

                //スイッチページの含む大きさ大きくスタンプ大きさ調整
                imageStamp.Width = pdfDoc.Pages[i].CropBox.Height;
                imageStamp.Height = originalHeight * scale;

                pdfDoc.Pages[i].AddStamp(imageStamp);
            }
        }
    }

    /// <summary>
    /// pdf의 Page의 크기를 일정하게 변환한다. 
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="uniformWidth"></param>
    /// <param name="uniformHeight"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UniformSize(Aspose.Pdf.Document doc, double uniformWidth, double uniformHeight)
    {
        // Values at or below 1e-7 count as not given; when both are unset the pages are left as
        // they are.
        if (uniformWidth <= 0.0000001 && uniformHeight <= 0.0000001)
        {
            return;
        }

        for (int pgno = 1; pgno <= doc.Pages.Count; pgno++)
        {
            double pageWidth = doc.Pages[pgno].CropBox.Width;
            double pageHeight = doc.Pages[pgno].CropBox.Height;
            double w = uniformWidth;
            double h = uniformHeight;

            // When only one dimension is given, the other is derived from each page's own aspect
            // ratio: width 595 on a 612 x 792 page gives h = 595 / 612 * 792 = 770.
            if (uniformWidth > 0.0000001 && uniformHeight <= 0.0000001)
            {
                h = w / pageWidth * pageHeight;
            }
            else if (uniformWidth <= 0.0000001 && uniformHeight > 0.0000001)
            {
                w = h / pageHeight * pageWidth;
            }

            Aspose.Pdf.Facades.PdfFileEditor editor = new Aspose.Pdf.Facades.PdfFileEditor();
            // Zero margins with contents of w by h scale the page content to exactly the target
            // box.
            Aspose.Pdf.Facades.PdfFileEditor.ContentsResizeParameters parameters = new Aspose.Pdf.Facades.PdfFileEditor.ContentsResizeParameters(
                Aspose.Pdf.Facades.PdfFileEditor.ContentsResizeValue.Units(0.0),
                Aspose.Pdf.Facades.PdfFileEditor.ContentsResizeValue.Units(w),
                Aspose.Pdf.Facades.PdfFileEditor.ContentsResizeValue.Units(0.0),
                Aspose.Pdf.Facades.PdfFileEditor.ContentsResizeValue.Units(0.0),
                Aspose.Pdf.Facades.PdfFileEditor.ContentsResizeValue.Units(h),
                Aspose.Pdf.Facades.PdfFileEditor.ContentsResizeValue.Units(0.0));
            int[] pageNumbers = { pgno };
            editor.ResizeContents(doc, pageNumbers, parameters);

            // The page box is set to the same size so that no blank margin is left around the
            // resized content.
            doc.Pages[pgno].SetPageSize(w, h);
        }
    }

    /// <summary>
    /// 입력파일이름의 유효한 길이를 맞추어 바꾸어준다.
    /// </summary>
    /// <param name="outputPath"></param>
    /// <param name="inputFileNameWithoutExt"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string CheckFileNameLength(string outputPath, string inputFileNameWithoutExt)
    {
        string fileName = inputFileNameWithoutExt;
        // Shortens the name only when output path, name and 5 more characters exceed 256 and the
        // name is over 9 characters; it becomes 4 leading characters, "..." and 2 trailing ones,
        // so "QuarterlyReport" turns into "Quar...rt".
        if (outputPath.Length + inputFileNameWithoutExt.Length + 5 > 256 && fileName.Length > 9)
        {
            fileName = fileName.Substring(0, 4) + "..." + fileName.Substring(fileName.Length - 2, 2);
        }
        return fileName;
    }

    /// <summary>
    /// aspose.pdf facade로 nup의 크기를 조종하여 pdf를 합한다.
    /// </summary>
    /// <param name="doc"></param>
    /// <param name="outputPath"></param>
    /// <param name="makeNUpOutputPath"></param>
    /// <param name="rows"></param>
    /// <param name="cols"></param>
    /// <param name="uniformSize"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool PdfDocumentMakeNUp(Aspose.Pdf.Document doc, string outputPath, string makeNUpOutputPath, int rows, int cols, bool uniformSize)
    {
        // A null document or an empty intermediate path gives false before anything is written.
        if (doc == null || outputPath.Length == 0)
        {
            return false;
        }
        else
        {
            if (cols <= 0)
            {
                cols = 1;
            }

            // With no row count given, every page fits on one sheet: for example 7 pages and 1
            // column give 7 rows.
            if (rows <= 0)
            {
                rows = doc.Pages.Count;
            }

            Aspose.Pdf.PageSize nNupPageSize = null;

            if (uniformSize)
            {
                Dictionary<int, double> rowWidths = new Dictionary<int, double>();
                Dictionary<int, double> colHeights = new Dictionary<int, double>();
                for (int row = 1; row <= rows; row++)
                {
                    if (!rowWidths.ContainsKey(row))
                    {
                        rowWidths.Add(row, 0);
                    }

                    for (int col = 1; col <= cols; col++)
                    {
                        // Pages fill the grid row by row, so page 5 of a 2-column grid is row 3,
                        // column 1; pages beyond rows * cols are not measured.
                        int pgno = (row - 1) * cols + col;
                        if (pgno <= doc.Pages.Count)
                        {
                            if (!colHeights.ContainsKey(col))
                            {
                                colHeights.Add(col, 0);
                            }

                            rowWidths[row] += doc.Pages[pgno].CropBox.Width;
                            colHeights[col] += doc.Pages[pgno].CropBox.Height;
                        }
                    }
                }

                double maxRowWidth = 0;
                double maxColHeight = 0;

                foreach (KeyValuePair<int, double> row in rowWidths)
                {
                    if (maxRowWidth < row.Value)
                    {
                        maxRowWidth = row.Value;
                    }
                }
                foreach (KeyValuePair<int, double> col in colHeights)
                {
                    if (maxColHeight < col.Value)
                    {
                        maxColHeight = col.Value;
                    }
                }

                // The sheet is as wide as the widest row and as tall as the tallest column: a 2 x
                // 2 grid of 600 x 800 pages gives a 1200 x 1600 sheet.
                nNupPageSize = new Aspose.Pdf.PageSize((float)maxRowWidth, (float)maxColHeight);
            }

            // MakeNUp works on files, so the document is written to outputPath first and then
            // disposed; the caller must not use it after this call.
            doc.Save(outputPath, Aspose.Pdf.SaveFormat.Pdf);
            doc.Dispose();

            PdfFileEditor pdfEditor = new PdfFileEditor();
            if (uniformSize)
            {
                // MakeNUp takes the column count before the row count and writes the tiled result
                // to makeNUpOutputPath.
                return pdfEditor.MakeNUp(outputPath, makeNUpOutputPath, cols, rows, nNupPageSize);
            }
            else
            {
                return pdfEditor.MakeNUp(outputPath, makeNUpOutputPath, cols, rows);
            }
        }
    }

    /// <summary>
    /// pages의 표기법에 따라 pagecount내의 페이지 번호/
    /// </summary>
    /// <param name="pages"></param>
    /// <param name="pageCount"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static HashSet<int> GetPagesNumberSet(string pages, int pageCount)
    {
        HashSet<int> intSet = new HashSet<int>();
        // Lowercasing makes "All", "ODD" and "even" match in any case.
        pages = pages.ToLower();
        if (pages == "all")
        {
            for (int i = 1; i <= pageCount; i++)
            {
                intSet.Add(i);
            }
        }
        else if (pages == "odd")
        {
            for (int i = 1; i <= pageCount; i += 2)
            {
                intSet.Add(i);
            }
        }
        else if (pages == "even")
        {
            for (int i = 2; i <= pageCount; i += 2)
            {
                intSet.Add(i);
            }
        }
        else
        {
            // Otherwise the text is a comma list of single pages and "from-to" ranges; with 6
            // pages, "1,3-5,9" yields {1, 3, 4, 5} because 9 is out of range.
            pages = pages.Trim();
            string[] buff = pages.Split(',');
            foreach (string bf in buff)
            {
                string[] rng = bf.Split('-');
                if (rng.Length == 1)
                {
                    // A piece that is not an integer, including an empty one, makes
                    // Convert.ToInt32 throw, so the whole call fails.
                    int no = Convert.ToInt32(rng[0]);
                    if (no >= 1 && no <= pageCount)
                    {
                        intSet.Add(no);
                    }
                }
                else if (rng.Length == 2)
                {
                    int fm = Convert.ToInt32(rng[0]);
                    int to = Convert.ToInt32(rng[1]);
                    // A reversed range such as "5-3" adds nothing, and a piece with more than one
                    // dash is skipped.
                    for (int no = fm; no <= to; no++)
                    {
                        if (no >= 1 && no <= pageCount)
                        {
                            intSet.Add(no);
                        }
                    }
                }
            }
        }
        return intSet;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Aspose.Pdf.Document GetSelectedPagesDocument(string inputPath, string inputPassword, string pages)
    {
        Aspose.Pdf.Document doc = (inputPassword.Length > 0) ? new Aspose.Pdf.Document(inputPath, inputPassword) : new Aspose.Pdf.Document(inputPath);

        HashSet<int> pageNoSet = GetPagesNumberSet(pages, doc.Pages.Count);

        // The set only holds numbers from 1 to the page count, so an equal count means every page
        // was chosen and the opened document is returned as is.
        if (pageNoSet.Count != doc.Pages.Count)
        {
            Aspose.Pdf.Document newDoc = new Aspose.Pdf.Document();
            for (int pgno = 1; pgno <= doc.Pages.Count; pgno++)
            {
                if (pageNoSet.Contains(pgno))
                {
                    // Pages are copied in their original order, whatever order the page expression
                    // used.
                    newDoc.Pages.Add(doc.Pages[pgno]);
                }
            }
            doc = newDoc;
        }
        return doc;
    }

    /// <summary>
    /// path가 빈 문자렬이거나 파일이 존재하지 않을 경우 0,존재할 경우 파일의 크기를 돌려보낸다.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static long GetFileSize(string path)
    {
        long fsz = 0;
        // An empty path or a file that does not exist gives size 0.
        if (path.Length > 0 && File.Exists(path))
        {
            FileInfo fi = new FileInfo(path);
            fsz = fi.Length;
        }
        return fsz;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<int> GetPageIntervals(string pages)
    {
        List<int> nlist = new List<int>();
        var fs = new HashSet<int>();
        // Strips the literal word "pages", then parses the comma-separated numbers: "pages3,1,3,0"
        // gives [1, 3], dropping the duplicate and the zero.
        pages = pages.Replace("pages", "");
        string[] buff = pages.Split(',');
        foreach (string bf in buff)
        {
            if (bf.Length > 0)
            {
                int fnm = Convert.ToInt32(bf);
                // Only positive numbers are kept and the HashSet drops repeats; a piece that is
                // not an integer makes Convert.ToInt32 throw.
                if (fnm > 0 && !fs.Contains(fnm))
                {
                    nlist.Add(fnm);
                    fs.Add(fnm);
                }
            }
        }
        // Sorted ascending regardless of the input order.
        nlist.Sort();
        return nlist;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsSupportImgFormat(string format)
    {
        // The set is filled only once, on the first call, when it is still empty.
        if (m_supportImgFormat.Count == 0)
        {
            m_supportImgFormat.Add("jpg");
            m_supportImgFormat.Add("jpeg");
            m_supportImgFormat.Add("bmp");
            m_supportImgFormat.Add("dng");
            m_supportImgFormat.Add("os2");
            m_supportImgFormat.Add("tga");
            m_supportImgFormat.Add("oversized_pixels");
        }
        // The format is lowercased to match the lowercase entries, so "JPG" is accepted.
        return m_supportImgFormat.Contains(format.ToLower());
    }

    /// <summary>
    /// key에 따르는 aes암호화한 자료를 되돌린다.
    /// </summary>
    /// <param name="str"></param>
    /// <param name="key"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte[] AesEncrypt(byte[] str, string key)
    {
        // A null or empty input gives null, not an empty array.
        if (str == null || str.Length <= 0)
            return null;

        // The UTF-8 bytes of the key must be 16, 24 or 32 long to be a valid AES key length; ECB
        // needs no IV, and zero padding extends the data to a multiple of 16 bytes, so 20 input
        // bytes encrypt to 32.
        RijndaelManaged rm = new RijndaelManaged
        {
            Key = Encoding.UTF8.GetBytes(key),
            Mode = CipherMode.ECB,
            Padding = PaddingMode.Zeros
        };

        ICryptoTransform cTransform = rm.CreateEncryptor();
        return cTransform.TransformFinalBlock(str, 0, str.Length);
    }

    /// <summary>
    /// key에 따르는 aes해독화할 자료를 되돌린다.
    /// </summary>
    /// <param name="str"></param>
    /// <param name="key"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte[] AesDecrypt(byte[] str, string key)
    {
        if (str == null || str.Length <= 0)
            return null;

        RijndaelManaged rm = new RijndaelManaged
        {
            Key = Encoding.UTF8.GetBytes(key),
            Mode = CipherMode.ECB,
            Padding = PaddingMode.Zeros
        };

        ICryptoTransform cTransform = rm.CreateDecryptor();
        // The result keeps the padded length, since zero padding cannot be removed on decryption;
        // trailing zero bytes of the original data cannot be told apart from padding.
        return cTransform.TransformFinalBlock(str, 0, str.Length);
    }

    /// <summary>
    /// 입력문자렬의 MD5에 의한 값을 16진 문자렬로 되돌린다.
    /// </summary>
    /// <param name="str"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetMD5String(string str)
    {
        // Hashes the UTF-8 bytes of the string, and the result is always 32 lowercase hex
        // characters.
        MD5 md5 = MD5.Create();
        byte[] data = Encoding.UTF8.GetBytes(str);
        return GetbyteToString(md5.ComputeHash(data));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string GetbyteToString(byte[] data)
    {
        StringBuilder sBuilder = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            // "x2" writes each byte as two lowercase hex digits, for example 0x0A as "0a".
            sBuilder.Append(data[i].ToString("x2"));
        }
        return sBuilder.ToString();
    }
}
