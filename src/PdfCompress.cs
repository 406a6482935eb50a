/*
 * Compresses a PDF, or its selected pages, and copies the best result to the status file's output
 * path, reporting progress through that StatusFile. Compress is the entry point. It first runs the
 * Aspose optimizer through PdfCompressImplement. If that is not enough, it re-renders the document
 * as page images with Pdf2ImgCompress or round-trips it through Word with Pdf2DocCompress, and
 * OtherCompress searches the quality values for those two routes. Candidate files go into a
 * temporary folder and one is picked by size. Meanwhile a background FakeProgress thread sends
 * interim progress, steered by the static fields st and SubProgress, which Compress sets before
 * and after each long step.
 */
using System;
using System.Collections.Generic;

class PdfCompress
{
    /// <summary>
    /// Runs on its own thread and keeps sending progress updates while a slow compression call
    /// blocks the main thread; it is controlled only through the shared static st and SubProgress
    /// fields.
    /// </summary>
    public class FakeProgress
    {
        private StatusFile msf;

        public FakeProgress(StatusFile sf)
        {
            msf = sf;
        }
        /// <summary>
        /// Polls st every 1.5 seconds until it sees EndFake, so every path that starts this thread
        /// must set EndFake at some point or the thread never exits.
        /// </summary>
        public void GenCompressFakeProgress()
        {
            // sc is the step counter sent to SetPercent; subProgress holds the SubProgress value
            // captured at the last StartFake.
            int sc = 1;
            int subProgress = 1;
            while (true)
            {
                switch (st)
                {
                    // StartFake restarts the counter and takes a fresh snapshot of SubProgress,
                    // then moves itself to RunFake so the reset happens only once for each phase.
                    case FakeStatus.StartFake:
                        sc = 1;
                        subProgress = SubProgress;
                        msf.SetPercent(sc, subProgress, SubProgress, false);
                        st = FakeStatus.RunFake;

                        break;
                    // Each pass sends the current step and then advances it. PauseFake has no
                    // case, so while paused the loop only sleeps and checks for EndFake.
                    case FakeStatus.RunFake:
                        msf.SetPercent(sc, subProgress, SubProgress, false);
                        sc = sc + 1;
                        // Caps the counter at SubProgress; with SubProgress 40 the steps run 1, 2,
                        // … 40 and then stay at 40 until the phase changes.
                        if (sc > SubProgress)
                        {
                            sc = SubProgress;
                        }
                        break;
                    
                }
                System.Threading.Thread.Sleep(1500);

                if (st == FakeStatus.EndFake)
                {
                    break;
                }

            }

        }
    }
    /// <summary>
    /// States of the progress thread; the main thread writes them and FakeProgress reads them.
    /// </summary>
    private enum FakeStatus
    {
        StartFake = 0,
        RunFake = 1,
        PauseFake = 2,
        EndFake = 3
    };
    /// <summary>
    /// Starts as PauseFake so a newly started progress thread stays idle until Compress sets
    /// StartFake.
    /// </summary>
    private static FakeStatus st = FakeStatus.PauseFake;
    /// <summary>
    /// Number of steps the progress thread counts up to in the current phase, set to 40 or 30
    /// before each StartFake.
    /// </summary>
    private static int SubProgress = 0;

    //使用文件中保存的压缩选项压缩PDF文件
    [System.Runtime.CompilerServices.MethodImpl(

        System.Runtime.CompilerServices.MethodImplOptions.NoInlining

    )]
    public string PdfCompressImplement(Aspose.Pdf.Document doc, string pdfCompressOption, int imgQuality, string outputPath)
    {
        // Returns an empty string on success or the exception text on failure. It disposes the
        // passed document, so Compress loads a fresh document for each call.
        string errInfo = "";

        // With "none" the document is saved unchanged, and only when an output path is given.
        if (pdfCompressOption == "none")
        {
            //直接保存文件
            if (outputPath.Length > 0)
            {
                doc.Save(outputPath);
            }
            doc.Dispose();
            return errInfo;

        }

        // Starts from the library's all-optimizations preset and turns on image compression and
        // resizing; the switch below only picks quality and maximum resolution.
        Aspose.Pdf.Optimization.OptimizationOptions opt = Aspose.Pdf.Optimization.OptimizationOptions.All();
        opt.AllowReusePageContent = true;
        opt.ImageCompressionOptions.CompressImages = true;
        opt.ImageCompressionOptions.ResizeImages = true;

        // Every named level except "none" caps image resolution at twice imgQuality, so imgQuality
        // 60 gives MaxResolution 120; unknown option strings get the same settings as "# High".
        switch (pdfCompressOption)
        {
            case "# High":
                opt.ImageCompressionOptions.ImageQuality = 90;
                opt.ImageCompressionOptions.MaxResolution = imgQuality * 2;
                break;
            case "# Highest":
                opt.ImageCompressionOptions.ImageQuality = 100;
                opt.ImageCompressionOptions.MaxResolution = imgQuality * 2;
                break;
            case "# Low":
                opt.ImageCompressionOptions.ImageQuality = 50;
                opt.ImageCompressionOptions.MaxResolution = imgQuality * 2;
                break;
            // "# Smallest" uses imgQuality itself as the JPEG quality, which lets the binary
            // search in Compress vary it.
            case "# Smallest":
                opt.ImageCompressionOptions.ImageQuality = imgQuality;
                opt.ImageCompressionOptions.MaxResolution = imgQuality * 2;
                // Keeps at least 75 for resolution: imgQuality 30 would give 60, which is raised
                // to 75.
                if (opt.ImageCompressionOptions.MaxResolution < 75)
                {
                    opt.ImageCompressionOptions.MaxResolution = 75;
                }
                break;
            case "none":
                break;
            default:
                opt.ImageCompressionOptions.ImageQuality = 90;
                opt.ImageCompressionOptions.MaxResolution = imgQuality * 2;
                break;
        }
        opt.RemoveUnusedObjects = true;
        opt.RemoveUnusedStreams = true;
        opt.LinkDuplcateStreams = true;

        // Optimizer or save errors are turned into the returned string instead of thrown, and the
        // finally block disposes the document on both outcomes.
        try
        {
            doc.OptimizeResources(opt);
            doc.Save(outputPath);
        }
        catch (Exception e)
        {
            errInfo = e.ToString();
        }
        finally
        {
            doc.Dispose();
        }
        return errInfo;
    }

    //PDF 使用图片压缩方式
    [System.Runtime.CompilerServices.MethodImpl(

        System.Runtime.CompilerServices.MethodImplOptions.NoInlining

    )]
    public string Pdf2ImgCompress(ref Aspose.Pdf.Document pdfDoc, int jpegQuality, string compressOutPath, int resolution = 0)
    {
        // Rasterizes every page to JPEG and builds a new PDF with one full-page image per page,
        // which removes text and vector content. A page that fails is logged and skipped, and only
        // the last error text is returned.
        string errInfo = "";
        Aspose.Pdf.Document doc = new Aspose.Pdf.Document();
        // Aspose page collections are 1-based, hence 1 through Count inclusive.
        for (int i = 1; i <= pdfDoc.Pages.Count; i++)
        {
            try
            {
                System.IO.MemoryStream imgStream = new System.IO.MemoryStream();
                // With no resolution given, the DPI equals the JPEG quality, so quality 75 renders
                // at 75 DPI. The change sticks for the remaining pages.
                if (resolution <= 0)
                    resolution = jpegQuality;
                Aspose.Pdf.Devices.JpegDevice jpegDevice = new Aspose.Pdf.Devices.JpegDevice(new Aspose.Pdf.Devices.Resolution(resolution), jpegQuality);
                jpegDevice.RenderingOptions.DefaultFontName = "Temp";
                jpegDevice.Process(pdfDoc.Pages[i], imgStream);

                //note that while creating pdf using images, it is important to keep the pagasize same as the image size so as to avoid white spaces, this is being taken care of here.
                //jpeg image will have a height and width information in image header. use this height and width info to create pdf pagesize
                double heightDifference = 0.0;
                double imageWidth = 200.0;
                double imageHeight = 200.0;

                Aspose.Pdf.Page pdfPage = doc.Pages.Add();

                System.Drawing.Image image = System.Drawing.Image.FromStream(imgStream);
                // Converts pixels to PDF points (72 per inch) so the page matches the image
                // exactly: 1275 px at 150 DPI gives 612 pt.
                pdfPage.SetPageSize(image.Width * 72.0 / resolution, image.Height * 72.0 / resolution);
                imageWidth = image.Width * 72.0 / resolution;
                imageHeight = image.Height * 72.0 / resolution;
                image.Dispose();

                //Save updated stream 
                pdfPage.Resources.Images.Add(imgStream);
                pdfPage.Contents.Add(new Aspose.Pdf.Operators.GSave());
                Aspose.Pdf.Rectangle rectangle = new Aspose.Pdf.Rectangle(0, heightDifference, imageWidth, imageHeight);
                //Matrix object is the key for resizing the image in sync with pdf page size
                Aspose.Pdf.Matrix matrix = new Aspose.Pdf.Matrix(new double[] { rectangle.URX - rectangle.LLX, 0, 0, rectangle.URY - rectangle.LLY, rectangle.LLX, rectangle.LLY });
                // The matrix scales the image's unit square to the full width and height and
                // places it at the origin; GSave and GRestore keep the transform from leaking into
                // later content.
                pdfPage.Contents.Add(new Aspose.Pdf.Operators.ConcatenateMatrix(matrix));

                // The image just added is the last entry in the 1-based resource collection, so
                // Count indexes it.
                Aspose.Pdf.XImage ximage = pdfPage.Resources.Images[pdfPage.Resources.Images.Count];
                pdfPage.Contents.Add(new Aspose.Pdf.Operators.Do(ximage.Name));
                pdfPage.Contents.Add(new Aspose.Pdf.Operators.GRestore());

                //cleanup
                imgStream.Close();

            }
            catch (Exception ex)
            {
                // Only the latest error survives in errInfo; earlier messages appear only on the
                // console.
                errInfo = ex.ToString();
                System.Console.WriteLine(ex.ToString());
            }
        }
        // Saving sits outside the per-page try, so a save failure throws to the caller instead of
        // being returned.
        doc.Save(compressOutPath);
        return errInfo;
    }
    //PDF转word 压缩方式
    [System.Runtime.CompilerServices.MethodImpl(

        System.Runtime.CompilerServices.MethodImplOptions.NoInlining

    )]
    public string Pdf2DocCompress(ref Aspose.Pdf.Document pdfDoc, int jpegQuality, string compressOutPath, int resolution = 0)
    {
        string errInfo = "";
        try
        {
            // Converts the PDF to a .doc file and then renders that back to PDF through
            // Aspose.Words with the given JPEG quality. The image quality set on the second save
            // is what changes the size.
            Aspose.Pdf.DocSaveOptions ds = new Aspose.Pdf.DocSaveOptions();
            if (resolution > 0)
            {
                ds.ImageResolutionX = resolution;
                ds.ImageResolutionY = resolution;
            }
            string midFilePath = "";
            //中间临时文件用于提高诸如放大1000，500，200这种常用整数值时压缩的速度
            midFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(compressOutPath), resolution.ToString() + ".doc");
            // The intermediate file is named only by resolution and lives beside the output. With
            // the default resolution 0 it is always "0.doc", so the first call converts and later
            // calls in the same folder reuse it, whatever their quality.
            if (System.IO.File.Exists(midFilePath) == false)
            {
                pdfDoc.Save(midFilePath, ds);
            }
            Aspose.Words.Document doc = new Aspose.Words.Document(midFilePath);
            Aspose.Words.Saving.PdfSaveOptions pdfsop = new Aspose.Words.Saving.PdfSaveOptions();
            // Only this setting differs between search steps in OtherCompress.
            pdfsop.JpegQuality = jpegQuality;
            doc.Save(compressOutPath, pdfsop);
        }
        catch (Exception ex)
        {
            errInfo = ex.ToString();
        }
        return errInfo;
    }
    //PDF转ppt压缩方式
    [System.Runtime.CompilerServices.MethodImpl(

        System.Runtime.CompilerServices.MethodImplOptions.NoInlining

    )]
    public string Pdf2PptCompress(ref Aspose.Pdf.Document pdfDoc, int jpegQuality, string compressOutPath, int resolution = 0)
    {
        string errInfo = "";
        try
        {
            // Same two-step scheme as the Word route, but through PowerPoint via Aspose.Slides,
            // with the same file-reuse rule for the intermediate file.
            Aspose.Pdf.PptxSaveOptions ps = new Aspose.Pdf.PptxSaveOptions();
            if (resolution > 0)
            {
                ps.ImageResolution = resolution;
            }
            string midFilePath = "";
            //中间临时文件用于提高诸如放大1000，500，200这种常用整数值时压缩的速度
            midFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(compressOutPath), resolution.ToString() + ".ppt");
            if (System.IO.File.Exists(midFilePath) == false)
            {
                pdfDoc.Save(midFilePath, ps);
            }
            Aspose.Slides.Presentation pres = new Aspose.Slides.Presentation(midFilePath);
            Aspose.Slides.Export.PdfOptions opti = new Aspose.Slides.Export.PdfOptions();
            // The quality is cast to a byte, so it must stay within 0 to 255; 0 to 100 qualities
            // fit.
            opti.JpegQuality = (byte)jpegQuality;
            pres.Save(compressOutPath, Aspose.Slides.Export.SaveFormat.Pdf, opti);
            pres.Dispose();
        }
        catch (Exception ex)
        {
            errInfo = ex.ToString();
        }
        return errInfo;
    }
    //选择压缩效果最好的文件
    [System.Runtime.CompilerServices.MethodImpl(

        System.Runtime.CompilerServices.MethodImplOptions.NoInlining

    )]
    public string ChooseMinimizeSizeFile(List<string> filePaths)
    {
        // Returns the smallest existing non-empty file, or an empty string if none qualifies; on a
        // tie the earlier path wins because the comparison is strict.
        string retPath = "";
        long MinSize = Int64.MaxValue;
        foreach (string path in filePaths)
        {
            if (System.IO.File.Exists(path) == true)
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(path);
                if (fi.Length > 0 && fi.Length < MinSize)
                {
                    MinSize = fi.Length;
                    retPath = path;
                }
            }
        }
        return retPath;
    }

    /// <summary>
    /// Returns the largest existing non-empty file whose size does not exceed fileSize: with sizes
    /// 500, 800 and 1200 and a limit of 1000 it picks 800. It returns an empty string when none
    /// fits.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(

        System.Runtime.CompilerServices.MethodImplOptions.NoInlining

    )]
    public string ChooseFirstMinSizeFile(List<string> filePaths, Int64 fileSize)
    {
        string retPath = "";
        long MinSize = 0;
        foreach (string path in filePaths)
        {
            if (System.IO.File.Exists(path) == true)
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(path);
                if (fi.Length > 0 && fi.Length > MinSize && fi.Length <= fileSize)
                {
                    MinSize = fi.Length;
                    retPath = path;
                }
            }
        }
        return retPath;
    }
    //PDF压缩(进度总值100%)
    [System.Runtime.CompilerServices.MethodImpl(

        System.Runtime.CompilerServices.MethodImplOptions.NoInlining

    )]
    public void Compress(StatusFile sf)
    {
        try
        {
            // Each run gets its own temporary folder, named by the current file time, so candidate
            // files from different runs do not collide.
            string tempPath = System.IO.Path.Combine(sf.m_strTempPath, System.Convert.ToString(DateTime.Now.ToFileTime()));
            System.IO.Directory.CreateDirectory(tempPath);
            sf.WriteLogFile("PdfCompress");

            // "none" reports the whole 100 and returns before the progress thread starts, so
            // nothing is left to stop.
            if (sf.m_strPdfCompressOption == "none")
            {
                sf.SetPercent(1, 1, 100, true);
                return;
            }
            string compressPath = System.IO.Path.Combine(tempPath, "optimize.pdf");
            // A size parse error throws here, before the progress thread is started, and lands in
            // the outer catch.
            Int64 fileSize = System.Convert.ToInt64(sf.m_strPdfCompressFileSize);

            // The non-"none" phases report 20, 40, 30 and 10, which add up to the 100 of the
            // method's heading.
            sf.SetPercent(1, 1, 20, true);

            //优化资源输出
            string optimizePdfPath = "";
            List<string> compressPaths = new List<string>();

            // From here on every exit path sets st to EndFake, which ends this thread.
            System.Threading.Thread progressThread = new System.Threading.Thread(new FakeProgress(sf).GenCompressFakeProgress);
            progressThread.Start();

            // A target size with "# Smallest" triggers a binary search over image quality in steps
            // of 5; otherwise a single optimizer pass runs with a fallback.
            if (sf.m_strPdfCompressOption == "# Smallest" && fileSize > 0)
            {
                int subProgress = 5;
                // The quality floor is the smaller of the two configured values and is turned into
                // a step index: floor 50 gives index 10, and the top index is 100/5 = 20.
                int iQualityUpper = System.Convert.ToInt32(sf.m_strPdfCompressLowerImageQuality);
                int imageQuality = System.Convert.ToInt32(sf.m_strImgQuality);
                if (iQualityUpper > imageQuality)
                {
                    iQualityUpper = imageQuality;
                }
                int iQualityLower = iQualityUpper / subProgress;
                int iQualityHight = 100 / subProgress;
                // A floor below 5 gives index 0, which is replaced by 6, so the search starts at
                // quality 30.
                if (iQualityLower > 100 || iQualityLower <= 0)
                {
                    iQualityLower = 6;
                }
                SubProgress = 40;
                st = FakeStatus.StartFake;

                // Example with indices 10 to 20: mid 15 tries quality 75. A result larger than the
                // target narrows the range to 10..14, otherwise to 16..20, until the range is
                // empty or a size matches exactly.
                while (iQualityLower <= iQualityHight)
                {
                    int midVal = iQualityLower + (iQualityHight - iQualityLower) / 2;
                    string compressOutPath = System.IO.Path.Combine(tempPath, "Opt" + (midVal * subProgress).ToString() + ".tmp");
                    // Each step reloads the document because PdfCompressImplement disposes it;
                    // only attempts without errors become candidates.
                    string optInfo = PdfCompressImplement(ConverterHelper.GetSelectedPagesDocument(sf.m_strInputFilePath, sf.m_strPassword, sf.m_strPages), sf.m_strPdfCompressOption, (midVal * subProgress), compressOutPath);

                    if (optInfo.Length > 0)
                    {
                        sf.WriteLogFile(optInfo);
                    }
                    else
                    {
                        compressPaths.Add(compressOutPath);
                    }
                    // A missing or empty result counts as below target and pushes the search
                    // toward higher quality.
                    Int64 curSize = ConverterHelper.GetFileSize(compressOutPath);
                    if (curSize == fileSize)
                    {
                        break;
                    }
                    else if (curSize > fileSize)
                    {
                        iQualityHight = midVal - 1;
                    }
                    else
                    {
                        if (curSize <= 0)
                        {
                            iQualityLower = midVal + 1;
                        }
                        else
                        {
                            iQualityLower = midVal + 1;
                        }
                    }
                }

                // Pauses fake progress before sending the real 40 for the search phase.
                st = FakeStatus.PauseFake;
                sf.SetPercent(1, 1, 40, true);

                //因为比较小的值更可能无损转换，所以优先选择
                string path = ChooseFirstMinSizeFile(compressPaths, fileSize);

                SubProgress = 30;
                st = FakeStatus.StartFake;

                // Copies the largest candidate within the target and overwrites any existing
                // output.
                if (path.Length > 0)
                {
                    System.IO.File.Copy(path, sf.m_strOutputFilePath, true);
                }
                else
                {
                    // No optimizer result fit, so the list is refilled by the image or Word route.
                    compressPaths.Clear();

                    Aspose.Pdf.Document pdfDoc = ConverterHelper.GetSelectedPagesDocument(sf.m_strInputFilePath, sf.m_strPassword, sf.m_strPages);
                    bool onlyHasImg = true;
                    //check whether pdf doc contains text
                    for (int i = 1; i <= pdfDoc.Pages.Count; i++)
                    {
                        // Stops at the first page with any extracted text; only documents with no
                        // text at all take the image route.
                        Aspose.Pdf.Text.TextAbsorber pageContent = new Aspose.Pdf.Text.TextAbsorber();
                        pageContent.Visit(pdfDoc.Pages[i]);
                        if (pageContent.Text.Length > 0)
                        {
                            //contains text info
                            onlyHasImg = false;
                            break;
                        }
                    }
                    // OtherCompress uses this same document for every step, so it is disposed only
                    // after the search ends.
                    OtherCompress(ref pdfDoc, sf, tempPath, ref compressPaths, onlyHasImg);
                    pdfDoc.Dispose();


                    path = ChooseFirstMinSizeFile(compressPaths, fileSize);
                    if (path.Length > 0)
                    {
                        System.IO.File.Copy(path, sf.m_strOutputFilePath, true);
                    }
                    else
                    {
                        // When no candidate fits, the error is written to the status file and no
                        // output is copied.
                        sf.m_strErrorInfo = "optimize microsoft office files failed!";
                        sf.WriteStatusFile();
                    }
                }
                st = FakeStatus.EndFake;
                sf.SetPercent(1, 1, 30, true);
            }
            else
            {
                //通过优化选项压缩
                SubProgress = 40;
                // The single pass uses imgQuality as given, with no search.
                st = FakeStatus.StartFake;

                string optInfo = PdfCompressImplement(ConverterHelper.GetSelectedPagesDocument(sf.m_strInputFilePath, sf.m_strPassword, sf.m_strPages), sf.m_strPdfCompressOption, System.Convert.ToInt32(sf.m_strImgQuality), compressPath);
                if (optInfo.Length > 0)
                {
                    sf.WriteLogFile(optInfo);
                }
                else
                {
                    compressPaths.Add(compressPath);
                }


                Int64 compressSize = ConverterHelper.GetFileSize(compressPath);
                Int64 inputFileSize = ConverterHelper.GetFileSize(sf.m_strInputFilePath);
                //如果没有压缩，使用其他压缩方式进行压缩
                st = FakeStatus.PauseFake;
                sf.SetPercent(1, 1, 40, true);

                SubProgress = 30;
                st = FakeStatus.StartFake;
                // The fallback runs when the optimizer gave nothing or grew the file beyond the
                // input size.
                if (compressSize == 0 || compressSize > inputFileSize)
                {
                    Aspose.Pdf.Document pdfDoc = ConverterHelper.GetSelectedPagesDocument(sf.m_strInputFilePath, sf.m_strPassword, sf.m_strPages);
                    bool onlyHasImg = true;
                    //check whether pdf doc contains text
                    for (int i = 1; i <= pdfDoc.Pages.Count; i++)
                    {
                        Aspose.Pdf.Text.TextAbsorber pageContent = new Aspose.Pdf.Text.TextAbsorber();
                        pageContent.Visit(pdfDoc.Pages[i]);
                        if (pageContent.Text.Length > 0)
                        {
                            //contains text info
                            onlyHasImg = false;
                            break;
                        }
                    }

                    if (onlyHasImg == true)
                    {
                        //使用图片压缩方式
                        compressPath = System.IO.Path.Combine(tempPath, "Img.pdf");
                        // One attempt at imgQuality, which also serves as DPI because no
                        // resolution is passed.
                        optInfo = Pdf2ImgCompress(ref pdfDoc, System.Convert.ToInt32(sf.m_strImgQuality), compressPath);
                    }
                    else
                    {
                        //转doc再压缩
                        compressPath = System.IO.Path.Combine(tempPath, "Doc.pdf");
                        optInfo = Pdf2DocCompress(ref pdfDoc, System.Convert.ToInt32(sf.m_strImgQuality), compressPath);
                    }
                    pdfDoc.Dispose();
                    if (optInfo.Length > 0)
                    {
                        sf.WriteLogFile(optInfo);
                    }
                    else
                    {
                        compressPaths.Add(compressPath);
                    }
                }
                // Unlike the search path, this picks the smallest candidate, so the optimizer
                // result and the fallback result compete and the smaller one is kept.
                optimizePdfPath = ChooseMinimizeSizeFile(compressPaths);
                if (optimizePdfPath.Length > 0)
                {
                    System.IO.File.Copy(optimizePdfPath, sf.m_strOutputFilePath, true);
                }
                else
                {
                    sf.m_strErrorInfo = "optimize microsoft office files failed!";
                    sf.WriteStatusFile();
                }
                st = FakeStatus.EndFake;
                sf.SetPercent(1, 1, 30, true);
            }
            // Final share of the progress total once output has been written or the error
            // recorded.
            sf.SetPercent(1, 1, 10, true);
        }
        catch (Exception ex)
        {
            // Ends the progress thread before recording the error, so a failure does not leave it
            // polling.
            st = FakeStatus.EndFake;
            sf.WriteLogFile(ex.ToString());
            sf.m_strErrorInfo = ex.ToString();
            sf.WriteStatusFile();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(

        System.Runtime.CompilerServices.MethodImplOptions.NoInlining

    )]
    private void OtherCompress(ref Aspose.Pdf.Document pdfDoc, StatusFile sf, string tempPath, ref List<string> compressPaths, bool onlyHasImg)
    {
        // Repeats the quality search from Compress with the image or Word route and appends each
        // successful output to the caller's list; the bounds and the fallback to index 6 are the
        // same.
        int subProgress = 5;
        int iQualityUpper = System.Convert.ToInt32(sf.m_strPdfCompressLowerImageQuality);
        int imageQuality = System.Convert.ToInt32(sf.m_strImgQuality);
        if (iQualityUpper > imageQuality)
        {
            iQualityUpper = imageQuality;
        }
        int iQualityLower = iQualityUpper / subProgress;
        int iQualityHight = 100 / subProgress;
        int midVal = 0;
        if (iQualityLower > 100 || iQualityLower <= 0)
        {
            iQualityLower = 6;
        }
        Int64 fileSize = System.Convert.ToInt64(sf.m_strPdfCompressFileSize);
        while (iQualityLower <= iQualityHight)
        {
            // Tries quality midVal × 5, so index 15 writes SubImg75.tmp or SubDoc75.tmp.
            midVal = iQualityLower + (iQualityHight - iQualityLower) / 2;
            string compressOutPath, err;
            if (onlyHasImg == true)
            {
                //使用图片压缩方式
                compressOutPath = System.IO.Path.Combine(tempPath, "SubImg" + (midVal * subProgress).ToString() + ".tmp");
                // In the image route the quality also sets the rendering DPI, so smaller steps
                // lower both.
                err = Pdf2ImgCompress(ref pdfDoc, (midVal * subProgress), compressOutPath);
            }
            else
            {
                //转doc
                compressOutPath = System.IO.Path.Combine(tempPath, "SubDoc" + (midVal * subProgress).ToString() + ".tmp");
                // In the Word route the intermediate "0.doc" is built on the first step and
                // reused, so later steps only re-export at a new JPEG quality.
                err = Pdf2DocCompress(ref pdfDoc, (midVal * subProgress), compressOutPath);
            }

            if (err.Length > 0)
            {
                sf.WriteLogFile(err);
            }
            else
            {
                compressPaths.Add(compressOutPath);
            }
            // Like the search in Compress: an exact match stops it, a larger file lowers the upper
            // bound, and anything else, including an empty result, raises the lower bound.
            Int64 curSize = ConverterHelper.GetFileSize(compressOutPath);
            if (curSize == fileSize)
            {
                break;
            }
            else if (curSize > fileSize)
            {
                iQualityHight = midVal - 1;
            }
            else
            {
                if (curSize <= 0)
                {
                    iQualityLower = midVal + 1;
                }
                else
                {
                    iQualityLower = midVal + 1;
                }
            }
        }
    }
}
